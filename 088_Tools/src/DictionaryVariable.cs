/*
 * Base for runtime variables holding a dictionary, with lookup by key that returns default for
 * missing keys.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tools
{
    public abstract class DictionaryVariable<K, V> : RuntimeVariable<Dictionary<K, V>>
    {
        /// <summary>
        /// SetValue must have been given a dictionary first, since Value starts unset.
        /// </summary>
        public V Get(K key)
        {
            if (Value.TryGetValue(key, out var value))
                return value;
            
            return default;
        }
    
        public IEnumerable<V> Values => Value.Values;
    }
}
