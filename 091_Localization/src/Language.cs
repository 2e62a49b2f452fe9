/*
 * Describes one selectable language as an asset. It holds a lookup key, a display name, a culture
 * name used for culture-based formatting, names for iOS and the Unity system languages it matches.
 * Flags mark it as enabled, beta, or meant for the secondary-language slot.
 */
using System.Linq;
using UnityEngine;

namespace Localization
{
    [CreateAssetMenu(menuName = "Scriptables/Localization/Language")]
    public class Language : ScriptableObject
    {
        [SerializeField] private string _key;
        [SerializeField] private string _displayName;
        [SerializeField, Tooltip("fr-FR, en-US, etc.")] private string _cultureName;
        [SerializeField, Tooltip("Culture name used for Xcode to define the language")] private string[] _iOSDefinedNames;
        [SerializeField] private SystemLanguage[] _relatedSystemLanguages;
        [SerializeField] private bool _handledAsSecondaryLanguage;
        [SerializeField] private bool _isEnabled = true;
        [SerializeField] private bool _isBeta;
        
        public string Key => _key;

        public bool IsBeta => _isBeta;
        public bool IsEnabled => _isEnabled;
        public bool HandledAsSecondaryLanguage => _handledAsSecondaryLanguage;

        /// <summary>
        /// A beta language whose display name is "Deutsch" is shown as "Deutsch (Beta)".
        /// </summary>
        public string DisplayName => _displayName + (_isBeta ? " (Beta)" : "");
        public string CultureName => _cultureName;
        public string[] IOSNames => _iOSDefinedNames;

        public bool IsRelatedTo(SystemLanguage systemLanguage)
        {
            // True only if systemLanguage appears in the configured related system languages.
            return _relatedSystemLanguages.Contains(systemLanguage);
        }
    }
}
