/*
 * Fires the BaseTrigger once at Start when the given objective of the given quest is not yet
 * completed in saved data; later changes are not watched.
 */
using Tools;
using UnityEngine;

namespace Quests
{
    public class TriggerOnStartIfObjectiveNotCompleted
            : BaseTrigger
    {
        [SerializeField] private Quest _quest;
        [SerializeField] private QuestObjective _objective;
        [SerializeField] private QuestSaveDataHolder _questSavedData;

        private void Start()
        {
            if (_questSavedData.IsObjectiveCompleted(_objective, _quest))
                return;

            Trigger();
        }
    }
}
