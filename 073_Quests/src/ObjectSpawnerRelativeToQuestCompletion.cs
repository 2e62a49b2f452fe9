/*
 * Sets one object active or inactive based on the first listed quest that is completed. That
 * entry's ShowOnCompleted value decides the state, and _defaultShowStatus is used when no listed
 * quest is completed. The _listenToObjectiveCompletion flag controls the subscription to
 * quest-completion events, not objective events.
 */
using System.Linq;
using UnityEngine;
using UniRx;

namespace Quests
{

    // Show objects depending on the completion of a quest
    sealed class ObjectSpawnerRelativeToQuestCompletion : MonoBehaviour
    {
        [SerializeField]
        private GameObject _objectToSpawn;

        [SerializeField]
        [Tooltip("If no quest was completed.")]
        private bool _defaultShowStatus;

        [SerializeField]
        private ShowRelatedToQuest[] _quests;

         [SerializeField]
        private QuestSaveDataHolder _questData;

        [SerializeField]
        private bool _listenToObjectiveCompletion = true;

        void Awake()
        {

            if (_listenToObjectiveCompletion) {
                _questData.OnQuestCompleted
                .Subscribe(quest => {
                    // Only completions of listed quests cause a refresh.
                    if (_quests.FirstOrDefault(o => o.Quest == quest) != null) {
                        RefreshView();
                    }
                })
                .AddTo(gameObject);
            }
                
            RefreshView();
        }

        void RefreshView(Quest quest, bool showOnCompleted)
        {
            // This is reached only for completed quests, so the object is shown exactly when
            // ShowOnCompleted is true.
            Show(showOnCompleted == _questData.IsQuestCompleted(quest));
        }

        void RefreshView()
        {
            // Entries are checked in array order, and the first completed quest stops the scan.
            foreach (var s in _quests) {
                if (_questData.IsQuestCompleted(s.Quest)) {
                    RefreshView(s.Quest, s.ShowOnCompleted);
                    return;
                }
            }

            Show(_defaultShowStatus);
        }

        void Show(bool show)
        {
			_objectToSpawn.SetActive(show); 
        }

        [System.Serializable]
        class ShowRelatedToQuest
        {
            public Quest Quest;

            [Tooltip("True if the object is visible when the quest is completed, false if it is visible when the quest is not completed.")]
            public bool ShowOnCompleted;
        }

    }
}
