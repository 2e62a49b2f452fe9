/*
 * Filters the held language assets down to those whose game language is enabled, returning a new
 * array.
 */
using System.Linq;
using Tools;
using UnityEngine;

namespace SteamworksHelper
{
    [CreateAssetMenu(menuName = "Scriptables/Steamworks/Language List")]
    public sealed class SteamLanguageList : StaticDataHolder<SteamLanguage[]>
    {
        public SteamLanguage[] GetLanguages()
        {
            return Value.Where(l => l.IsEnabled).ToArray();
        }
    }
}
