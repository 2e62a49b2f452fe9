/*
 * Builds Tip entries from tab-separated localized table rows. Each row's Prefecture, Group and
 * OnlyInPrefecture columns are read by name. The localized Tip column is run through the Japanese
 * text formatter, and the image and tint are looked up by the row key.
 */
using Localization;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Tips
{
    [CreateAssetMenu(menuName = "Scriptables/Tips/CSV")]
    public class TipsData : CSVLocalizedDictionaryData
    {
        [SerializeField]
        private TipsImageData _tipsImages;

        [SerializeField]
        private InsertJapaneseTextFormatter _japaneseTextFormatter;

        protected override char Separator => '\t';
        private const string PrefectureKey = "Prefecture";
        private const string GroupKey = "Group";
        private const string OnlyInPrefectureKey = "OnlyInPrefecture";
        private const string TipKey = "Tip";

        protected override object GenerateDictionaryEntry(string key, string content)
        {
            var strings = content.Split(Separator);
            var prefecture = GetIntContent(PrefectureKey, strings);
            var group = GetIntContent(GroupKey, strings);
            var onlyInPrefecture = GetBoolContent(OnlyInPrefectureKey, strings);

            // Rows with no image entry get a null sprite and a default color.
            var icons = _tipsImages.GetImage(key);

            return new Tip(key, GetLocalizedText(strings), prefecture, group, onlyInPrefecture, icons.Item1, icons.Item2);
        }
        private string GetLocalizedText(string[] contentSplit)
        {
            var text = GetLocalizedContent(TipKey, contentSplit);
            // Formatting runs after localization so it acts on the chosen language's text.
            return _japaneseTextFormatter.ProcessString(text);
        }
    }
}
