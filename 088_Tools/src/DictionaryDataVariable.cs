/*
 * Caches a dictionary generated from a CSVDictionaryData source and rebuilds it lazily: the first
 * read, or the first read after MarkAsDirty, regenerates it and clears the dirty flag. Every
 * lookup goes through the Dictionary property, so any read can trigger that rebuild, and a missing
 * source yields an empty dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Tools
{
    [CreateAssetMenu(menuName = "Scriptables/Variables/Dictionary Data Variable")]
    public class DictionaryDataVariable : ScriptableObject
    {
        [SerializeField] private CSVDictionaryData _source = default;
        protected Dictionary<string, object> Dictionary => OutdatedDictionary();

        /// <summary>
        /// Resetting the flag here is what lets later reads reuse the cache instead of regenerating
        /// it.
        /// </summary>
        private Dictionary<string, object> OutdatedDictionary()
        {
            if (_dictionary == null || IsDirty)
            {
                _dictionary = GetDictionaryFromSource();
                _isDirty.Value = false;
            }

            return _dictionary;
        }
        
        private Dictionary<string, object> _dictionary;

        public bool Contains(string key) => 
            Dictionary.ContainsKey(key);
        
        #region DirtResolve
        /// <summary>
        /// When " is dirty " the dictionary is refreshed.
        /// </summary>
        private readonly ReactiveProperty<bool> _isDirty = new ReactiveProperty<bool>();
        private bool IsDirty => _isDirty.Value;
        public IReadOnlyReactiveProperty<bool> IsDirtyProperty => _isDirty;

        /// <summary>
        /// Setting the flag before the hook runs lets an override rely on the next read rebuilding
        /// the dictionary.
        /// </summary>
        public void MarkAsDirty()
        {
            _isDirty.Value = true;
            OnMarkedAsDirty();
        }

        protected virtual void OnMarkedAsDirty()
        {
            
        }
        #endregion

        /// <summary>
        /// Rebuilds immediately but leaves the dirty flag as it is.
        /// </summary>
        public void Refresh() => _dictionary = GetDictionaryFromSource();
        
        private Dictionary<string, object> GetDictionaryFromSource()
        {
            if (_source == null)
                return new Dictionary<string, object>();
            
            return _source.GenerateDictionary();
        }
        

        /// <summary>
        /// A missing key gives default(T); a stored value of another type makes the cast throw.
        /// </summary>
        public T Get<T>(string key)
        {
            if (Dictionary.TryGetValue(key, out var t))
                return (T) t;
            
            return default;
        }

        public IEnumerable<string> Keys => Dictionary.Keys;

        public IEnumerable<T> GetValues<T>() => Dictionary.Values.Cast<T>();

        public IEnumerable<object> Values => Dictionary.Values;
        
        public CSVDictionaryData GetSource() => _source;
        
    }
}
