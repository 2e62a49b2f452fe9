/*
 * Asset listing every achievement definition; Get returns the first entry whose key matches
 * exactly, or null when none does.
 */
using System.Linq;
using Tools;
using UnityEngine;

namespace Achievements
{
    [CreateAssetMenu(menuName = "Scriptables/Achievements/Achievement Data List")]
    public class AchievementDataList : StaticDataHolder<AchievementData[]>
    {
        public AchievementData Get(string key)
        {
            return Value.FirstOrDefault(a => a.Key == key);
        }
    }
}
