/*
 * An asset that pairs a game Language with the key Steam uses for that language.
 */
using Localization;
using UnityEngine;

namespace SteamworksHelper
{
    [CreateAssetMenu(menuName = "Scriptables/Steamworks/" + nameof(Language))]
    public sealed class SteamLanguage : ScriptableObject
    {
        [SerializeField] private Language _language;
        [SerializeField, Tooltip("Key of the language in the steam API (apiLanguageCode)")] private string _steamLanguageKey;

        public string Key => _steamLanguageKey;
        public Language GameLanguage => _language;

        /// <summary>
        /// This only forwards the game language's own enabled flag, so disabling the Language hides
        /// its Steam entry too.
        /// </summary>
        public bool IsEnabled => _language.IsEnabled;
    }
}
