/*
 * Scene component that, when triggered through ITriggerable, marks a set of objectives of one
 * quest as completed in the shared save holder. The trigger is skipped only when every listed
 * objective is already completed.
 */
using System.Linq;
using Tools;
using UnityEngine;

namespace Quests
{
    internal sealed class ObjectivesCompleter : MonoBehaviour, ITriggerable
    {
        [SerializeField] private QuestObjective[] _objectives;
        [SerializeField] private Quest _quest;

        [SerializeField] private QuestSaveDataHolder _questSave;

        /// <summary>
        /// Every listed objective is passed to the save holder, including ones that are already
        /// completed.
        /// </summary>
        private void CompleteObjective()
        {
            foreach (QuestObjective o in _objectives)
            {
                _questSave.CompleteObjective(_quest, o);
            }
        }

        public bool IsCompleted()
        {
            // All returns true for an empty array, so a component with no objectives never does
            // anything when triggered.
            return _objectives.All(o => _questSave.IsObjectiveCompleted(o, _quest));
        }

        public void Trigger(GameObject source)
        {
            if (HasNoEffect())
            {
                return;
            }
            CompleteObjective();
        }

        public bool HasNoEffect()
        {
            return IsCompleted();
        }
    }
}
