/*
 * Base ScriptableObject that keeps imported CSV rows as serialized parallel arrays of keys and raw
 * row strings, together with the header row, and turns them into a dictionary on demand.
 * GenerateDictionary first rebuilds the map from code-side header constants to column indexes,
 * then calls the subclass's GenerateDictionaryEntry for each row. Subclasses split a row with
 * SplitContent and read typed cells through the Get*Content helpers, which resolve columns through
 * that map. The map is filled only by a generation call, so the helpers work only inside one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

namespace Tools
{
    public abstract class CSVDictionaryData : ScriptableObject
    {
        [Serializable]
        public class DictionaryHeader
        {
            public string Key;
            public string Value;
        }

        /// <summary>
        /// Maps each DictionaryHeader.Key to its column position in _header. It is not serialized
        /// and is rebuilt on every generation.
        /// </summary>
        private readonly Dictionary<string, int> _headerIndexes = new Dictionary<string, int>();

        [SerializeField, HideInInspector]
        private string[] _header;
        
        /// <summary>
        /// _keys[i] and _content[i] describe the same row, so the two arrays are read in step.
        /// </summary>
        [SerializeField, HideInInspector]
        private string[] _keys;
        
        [SerializeField, HideInInspector]
        private string[] _content;
        
        [Header("CSV Headers")]
        [SerializeField]
        private string _keyHeader;

        [SerializeField, Tooltip("Headers not put here are ignored. Key: code constant. Value: value of the header in the csv file.")]
        private DictionaryHeader[] _headers;
        
        [Header("Other Parameters")]
        [SerializeField]
        private string[] _keysToSkip;

        /// <summary>
        /// How the content will be parsed
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="content">Content string</param>
        [CanBeNull]
        protected abstract object GenerateDictionaryEntry(string key, string content);

        protected abstract char Separator { get; }
        
        #region Getters
        /// <summary>
        /// Returns 0 when no content has been imported yet.
        /// </summary>
        public int Size => _content?.Length ?? 0;

        public string[] GetHeader()
        {
            return _header;
        }

        public string GetKey(int index)
        {
            return _keys[index];
        }

        protected int GetIndex(string key)
        {
            return _keys.GetFirstIndex(key);
        }

        public string GetContent(int index)
        {
            return _content[index];
        }

        public char GetSeparator()
        {
            return Separator;
        }
        #endregion


        /// <summary>
        /// Allows to do something before refreshing indexes
        /// </summary>
        protected virtual void RefreshIndexesStep() {
            RefreshIndexes();
        }

        private void RefreshIndexes()
        {
            _headerIndexes.Clear();

            // A header whose Value is missing from the CSV header row is skipped, so later lookups
            // for its Key throw KeyNotFoundException. A Key listed twice makes Add throw.
            foreach (var header in _headers)
            {
                int index = Array.IndexOf(_header, header.Value);
            
                if (index == -1) continue; // does not exist
            
                _headerIndexes.Add(header.Key, index);
            }
        }

        public Dictionary<string, T> GenerateDictionary<T>()
        {
            var resultDict = GenerateDictionary();
            // Each value is cast directly, so one entry of another type throws
            // InvalidCastException and aborts the whole conversion.
            Dictionary<string, T> castedDict = resultDict.ToDictionary(pair => pair.Key, pair => (T) pair.Value);
            
            return castedDict;
        }
        
        public Dictionary<string, object> GenerateDictionary()
        {
            return GenerateDictionary(_keys, _content);
        }

        protected Dictionary<string, object> GenerateDictionary(string[] keys, string[] content)
        {
            var dictionary = new Dictionary<string, object>();

            // Indexes are rebuilt before any row is parsed, so the Get*Content helpers see the
            // current _headers configuration.
            RefreshIndexesStep();

            GenerateDictionaryLog();
            
            // The loop runs over keys only, so content must have at least as many entries.
            for (var i = 0; i < keys.Length; i++)
            {
                // Any exception from parsing a row, or a duplicate key rejected by Add, drops that
                // row silently while the remaining rows still load.
                try {
                    var generatedObj = GenerateDictionaryEntry(keys[i], content[i]);
                    dictionary.Add(keys[i], generatedObj);
                }
                catch (Exception) { }
            }

            return dictionary;
        }
        
        /// <summary>
        /// Empty hook that runs after the indexes are ready and before any row is parsed.
        /// </summary>
        protected virtual void GenerateDictionaryLog()
        {
        }

        #region Convert string to other data structures

        protected int GetHeaderIndex(string headerKey) {
            return _headerIndexes[headerKey];
        }
        
        protected string GetStringContent(string headerKey, string[] splitContent) {
            // Throws KeyNotFoundException for a header missing from the map, and
            // IndexOutOfRangeException when the row has too few cells.
            return splitContent[GetHeaderIndex(headerKey)].Trim();
        }

        protected char[] GetCharArrayContent(string headerKey, string[] splitContent) {
            return GetStringContent(headerKey, splitContent).ToArray();
        }

        protected string[] Header => _header;

        protected int GetIntContent(string headerKey, string[] splitContent) {
            if (int.TryParse(GetStringContent(headerKey, splitContent), out int result))
            {
                return result;
            }
            // An unparsable cell such as "" or "abc" yields int.MaxValue instead of throwing.
            return int.MaxValue;
        }
        
        protected bool GetBoolContent(string headerKey, string[] splitContent)
        {
            var str = GetStringContent(headerKey, splitContent);
            // Numeric cells are true unless zero, so "2" gives true and "0" gives false. Otherwise
            // only a case-insensitive "true" counts as true.
            if (int.TryParse(str, out var intResult)) {
                return intResult != 0;
            }

            if (str.ToLower() == "true") {
                return true;
            }
            
            return false;
        }
        #endregion

        public bool ContainsKey(string key)
        {
            return Keys.Contains(key);
        }

        public string[] Keys => _keys;

        public string[] GetContents()
        {
            return _content;
        }

        public string[] SplitContent(string content)
        {
            // Splits one raw row on the subclass's Separator. Cells are trimmed later, in
            // GetStringContent.
            return content.Split(Separator);
        }
    }
}
