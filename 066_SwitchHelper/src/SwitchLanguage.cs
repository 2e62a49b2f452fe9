/*
 * ScriptableObject asset that pairs a game Language with the key Switch uses for that language,
 * exposing both read-only and reporting the wrapped language's enabled flag as its own.
 */
using Localization;
using UnityEngine;

namespace SwitchHelper
{
    [CreateAssetMenu(menuName = "Scriptables/Switch/Language")]
    public class SwitchLanguage : ScriptableObject
    {
        [SerializeField] private Language _language;
        [SerializeField, Tooltip("Key of the language in Switch")] private string _languageKey;

        public string Key => _languageKey;
        public Language GameLanguage => _language;
        public bool IsEnabled => _language.IsEnabled;
    }
}
