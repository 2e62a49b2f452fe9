/*
 * Asset holding the game's quest array. Its lookup returns the first quest whose key exactly
 * equals the given string, or null.
 */
using System.Linq;
using Tools;
using UnityEngine;

namespace Quests
{
    [CreateAssetMenu(menuName = "Scriptables/Quests/Quest Array")]
    public class QuestArrayDataHolder : StaticDataHolder<Quest[]>
    {
        public Quest GetQuest(string key)
        {
            return Value.FirstOrDefault(q => q.Key == key);
        }
    }
}
