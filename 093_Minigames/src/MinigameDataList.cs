/*
 * Asset listing all minigames, with lookup by key.
 */
using System.Linq;
using Tools;
using UnityEngine;

namespace Minigames
{
    [CreateAssetMenu(menuName = Tools.Constants.ScriptableAssetMenuPath + "Minigames/Minigame List")]
    public class MinigameDataList : StaticDataHolder<MinigameData[]>
    {
        /// <summary>
        /// Returns the first match, or null when no key matches. With duplicate keys, the later
        /// entries are never found.
        /// </summary>
        public MinigameData Get(string key) => Value.FirstOrDefault(m => m.Key == key);
    }
}
