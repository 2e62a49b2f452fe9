/*
 * Builds localization entries from tab-separated rows: the Translation column is read for the
 * current language, with default fallback, and the AudioIndex column is read as an integer.
 */
using System;
using Tools;
using UnityEngine;

namespace Localization
{
    [Serializable]
    [CreateAssetMenu(menuName = "Scriptables/Localization")]
    public class LocalizationData : CSVLocalizedDictionaryData
    {
        private const string TranslationHeaderKey = "Translation";
        private const string AudioIndexHeaderKey = "AudioIndex";

        protected override char Separator => '\t';

        protected override object GenerateDictionaryEntry(string key, string content)
        {
            // Split keeps empty cells, so cell positions match the header's column indexes.
            var splitContent = content.Split(Separator);
            return new LocalizedEntry(key, GetLocalizedContent(TranslationHeaderKey, splitContent),
                GetIntContent(AudioIndexHeaderKey, splitContent));
        }
    }
}
