/*
 * Extends a CSV-backed dictionary with per-language columns. Each localized header maps a logical
 * key to one column name per language. After the base step refreshes the header row, those column
 * names are resolved to column indexes keyed by (key, language). Subclasses building entries call
 * GetLocalizedContent with a row's cells to read the cell for the current language. It falls back
 * to the default language's column when the current language has no mapped column or its cell is
 * empty.
 */
using System;
using System.Collections.Generic;
using Tools;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Localization
{
    public abstract class CSVLocalizedDictionaryData : CSVDictionaryData
    {
        [Header("Localization")] [SerializeField]
        private LanguageList _languages;

        [SerializeField] private LocalizedHeader[] _localizedHeaders;

        [SerializeField] private LanguageVariable _currentLanguage;

        /// <summary>
        /// Filled only by RefreshLocalizedIndexes; a column name absent from Header adds no entry,
        /// so lookups for that pair fall back to the default language's column.
        /// </summary>
        private readonly Dictionary<(string, Language), int> _localizedHeaderIndexes =
            new Dictionary<(string, Language), int>();

        public LanguageVariable GetRelatedLanguageVariable()
        {
            return _currentLanguage;
        }

        private Language CurrentLanguage => _currentLanguage.Value;

        protected override void RefreshIndexesStep()
        {
            // The base step runs first, and the localized indexes are then resolved against
            // Header.
            base.RefreshIndexesStep();
            RefreshLocalizedIndexes();
        }

        private void RefreshLocalizedIndexes()
        {
            // Cleared before refilling so pairs whose column has left Header keep no stale index;
            // if two pairs repeat, the last assignment wins.
            _localizedHeaderIndexes.Clear();
            foreach (var localizedHeader in _localizedHeaders)
            foreach (var localizedValue in localizedHeader.Values)
            {
                // Exact, case-sensitive match on the column name; -1 means the column is not in
                // this header row.
                var headerIndex = Array.IndexOf(Header, localizedValue.Value);

                if (headerIndex != -1)
                    _localizedHeaderIndexes[(localizedHeader.Key, localizedValue.Language)] = headerIndex;
            }
        }

        protected override void GenerateDictionaryLog()
        {
        }

        protected string GetLocalizedContent(string headerKey, string[] splitContent)
        {
            // For example, with French current and an empty French cell in a row, the English cell
            // is returned when English is the list's default language.
            var localizedContent = splitContent[GetLocalizedHeaderIndex(headerKey, CurrentLanguage)];
            if (string.IsNullOrEmpty(localizedContent))
                return splitContent[GetLocalizedHeaderIndex(headerKey, _languages.DefaultLanguage)];

            return localizedContent;
        }

        private int GetLocalizedHeaderIndex(string headerKey, Language language)
        {
            // A language with no mapped column for this key uses the default language's column
            // index instead.
            return _localizedHeaderIndexes.TryGetValue((headerKey, language), out var index)
                ? index
                : _localizedHeaderIndexes[(headerKey, _languages.DefaultLanguage)];
        }

        public Language GetLanguageFromHeaderValue(string headerValue)
        {
            // Returns the language of the first value whose column name matches exactly, or null
            // when no localized header uses that column name.
            foreach (var localizedHeader in _localizedHeaders)
            foreach (var localizedValue in localizedHeader.Values)
            {
                if (localizedValue.Value == headerValue)
                    return localizedValue.Language;
            }

            return null;
        }


        [Serializable]
        public class LocalizedHeader
        {
            public string Key;

            public LocalizedValue[] Values;
        }

        [Serializable]
        public class LocalizedValue
        {
            public Language Language;
            public string Value;
        }
    }
}
