/*
 * Scene component that, when triggered through ITriggerable, completes one quest in the shared
 * save holder. If the save already reports the quest completed, the trigger does nothing.
 */
using Tools;
using UnityEngine;

namespace Quests
{
    public class QuestCompleter : MonoBehaviour, ITriggerable
    {
        [SerializeField] private Quest _quest;
        [SerializeField] private QuestSaveDataHolder _questSave;

        private void CompleteQuest()
        {
            if (IsCompleted())
            {
                return;
            }
            _questSave.CompleteQuest(_quest);
        }

        public bool IsCompleted()
        {
            return _questSave.IsQuestCompleted(_quest);
        }

        public void Trigger(GameObject source)
        {
            if (HasNoEffect())
            {
                return;
            }
            CompleteQuest();
        }

        public bool HasNoEffect()
        {
            return IsCompleted();
        }
    }
}
