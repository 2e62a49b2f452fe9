/*
 * Sets one object active or inactive based on the first listed objective that is completed. That
 * entry's ShowOnCompleted value decides the state. If no listed objective is completed,
 * _defaultShowStatus is used. Awake can optionally subscribe to completion events for listed
 * objectives, then always refreshes once.
 */
using System.Linq;
using UnityEngine;
using UniRx;

namespace Quests
{

    // Spawn object(s) depending on the completion of a quest objective
    sealed class ObjectSpawnerRelativeToObjectiveCompletion : MonoBehaviour
    {
        [SerializeField]
        private GameObject _objectToSpawn;

        [SerializeField]
        [Tooltip("If no objective was completed.")]
        private bool _defaultShowStatus;

        [SerializeField]
        [Tooltip("By priority order.")]
        private ShowRelatedToObjective[] _objectives;

         [SerializeField]
        private QuestSaveDataHolder _questData;

        [SerializeField]
        private bool _listenToObjectiveCompletion = true;

        void Awake()
        {
           if (_listenToObjectiveCompletion) {
                _questData.OnObjectiveCompleted
                .Subscribe(tuple => {
                    // The view is refreshed only when the completed objective appears in the list.
                    if (_objectives.FirstOrDefault(o => o.Objective == tuple.Item2) != null) {
                        RefreshView();
                    }
                })
                .AddTo(gameObject);
            }

            RefreshView();
        }

        void RefreshView(QuestObjective objective, bool showOnCompleted)
        {
            // The caller passes only completed objectives, so the comparison evaluates to
            // showOnCompleted itself. For example, ShowOnCompleted false means the object is
            // hidden.
            Show(showOnCompleted == _questData.IsObjectiveCompleted(objective));
        }

        void RefreshView()
        {
            // The list is scanned in order, and the first completed entry decides the state.
            // Entries after it are never consulted.
            foreach (var s in _objectives) {
                if (_questData.IsObjectiveCompleted(s.Objective)) {
                    RefreshView(s.Objective, s.ShowOnCompleted);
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
        class ShowRelatedToObjective
        {
            public QuestObjective Objective;

            [Tooltip("True if the object is visible when the objective is completed, false if it is visible when the objective is not completed.")]
            public bool ShowOnCompleted;
        }

    }
}
