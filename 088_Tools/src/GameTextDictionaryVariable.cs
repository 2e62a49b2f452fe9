/*
 * Looks up game texts by key in the CSV-built dictionary. Keys with no entry fall back to a
 * SimpleText made from the key, and the key itself is returned wrapped.
 */
using System.Collections.Generic;
using Tools.Interfaces;
using UnityEngine;

namespace Tools
{
    [CreateAssetMenu(menuName = "Scriptables/Variables/GameText Dictionary")]
    public class GameTextDictionaryVariable : DictionaryDataVariable
    {
        /// <summary>
        /// A null or empty key returns null rather than a fallback text.
        /// </summary>
        public virtual IGameText GetText(string key)
        {
            if (string.IsNullOrEmpty(key))
                return null;
            
            if (Dictionary == null)
                return new SimpleText(key);
            
            if(Contains(key))
                return Get<IGameText>(key);
            
            return new SimpleText(key);
        }
    }
}
