/*
 * Starts the configured quest through the save-data holder whenever Trigger is called, ignoring
 * the source. HasNoEffect always returns false.
 */
using UnityEngine;
using UniRx;

namespace Quests {
    public class QuestStarter : MonoBehaviour, Tools.ITriggerable {

        [SerializeField]
        protected QuestSaveDataHolder _questSaveData;

        [SerializeField]
        private Quest _quest;

        void StartQuest()
        {
            _questSaveData.StartQuest(_quest, true);
        }

        public void Trigger(GameObject source) {
            StartQuest();
        }

        public bool HasNoEffect() => false;
        public Quest GetQuest() => _quest;

    }
}
