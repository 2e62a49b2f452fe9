/*
 * Scene component that, when triggered through ITriggerable, marks one serialized objective of one
 * quest as completed in the shared save holder. If the save already records that objective, the
 * trigger does nothing.
 */
using Tools;
using UnityEngine;

namespace Quests
{
    public class ObjectiveCompleter : MonoBehaviour, ITriggerable
    {
        [SerializeField] private QuestObjective _objective;
        [SerializeField] private Quest _quest;

        [SerializeField] private QuestSaveDataHolder _questSave;

        private void CompleteObjective()
        {
            _questSave.CompleteObjective(_quest, _objective);
        }

        public bool IsCompleted()
        {
            return _questSave.IsObjectiveCompleted(_objective, _quest);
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
