/*
 * Authoring asset for a quest: a string key, an optional flag, an ordered objective array, and
 * localized title and description. The key is how the save data, console commands and lookups
 * identify the quest.
 */
using System.Linq;
using Tools;
using UnityEngine;

namespace Quests
{
    [CreateAssetMenu(menuName = "Scriptables/Quests/Quest")]
    public class Quest : ScriptableObject
    {
        [SerializeField] private string _key;
        [SerializeField] private bool _isOptional;
        [SerializeField] private QuestObjective[] _objectives;
        [SerializeField] private GameText _title;
        [SerializeField] private GameText _description;

        public string Key => _key;

        public GameText Title => _title;

        public GameText Description => _description;

        /// <summary>
        /// Returns the serialized array itself, so changes made by a caller affect the asset.
        /// </summary>
        public QuestObjective[] GetObjectives()
        {
            return _objectives;
        }

        /// <summary>
        /// Case-sensitive match on Key; the first matching objective is returned, or null when none
        /// matches.
        /// </summary>
        public QuestObjective GetObjective(string key)
        {
            return _objectives.FirstOrDefault(o => o.Key == key);
        }

        public bool IsOptional => _isOptional;
    }
}
