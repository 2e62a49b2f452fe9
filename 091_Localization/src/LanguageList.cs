/*
 * Holds the available languages and the default one; only enabled languages are exposed and
 * searched by key.
 */
using System.Linq;
using UnityEngine;

namespace Localization
{
    [CreateAssetMenu(menuName = "Scriptables/Localization/Language List")]
    public class LanguageList : ScriptableObject
    {
        [SerializeField] private Language[] _languages;
        [SerializeField] private Language _defaultLanguage;

        public Language GetLanguage(string key, bool getDefaultIfNotFound = true)
        {
            // Disabled languages are never matched because Languages filters them out; with
            // getDefaultIfNotFound false, an unknown key gives null.
            var foundLanguage = Languages.FirstOrDefault(language => language.Key == key);
            
            if (getDefaultIfNotFound && foundLanguage == null)
                return _defaultLanguage;

            return foundLanguage;
        }
        
        /// <summary>
        /// Builds a new filtered array on each access.
        /// </summary>
        public Language[] Languages => _languages.Where(l => l.IsEnabled).ToArray();
        public Language DefaultLanguage => _defaultLanguage;
    }
}
