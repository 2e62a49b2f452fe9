/*
 * Asset that holds the array of achievement assets and finds one by key.
 */
using System.Collections.Generic;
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
            // Linear search by exact key: a missing key gives null, and duplicate keys resolve to
            // the earliest entry.
            return Value.FirstOrDefault(a => a.Key == key);
        }
    }
}
