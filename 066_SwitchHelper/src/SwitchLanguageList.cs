/*
 * Holds the Switch language assets and hands out only the enabled ones.
 */
using System.Linq;
using Tools;
using UnityEngine;

namespace SwitchHelper
{
    [CreateAssetMenu(menuName = "Scriptables/Switch/Language List")]
    public sealed class SwitchLanguageList : StaticDataHolder<SwitchLanguage[]>
    {
        /// <summary>
        /// Builds a fresh array on each call, keeping the stored order.
        /// </summary>
        public SwitchLanguage[] GetLanguages() => Value.Where(l => l.IsEnabled).ToArray();
    }
}
