/*
 * Sets every object in _objectsToSpawn to the same active state. The state comes from the first
 * listed objective that is completed, using that entry's ShowOnCompleted value, or from
 * _defaultShowStatus when none is completed. Awake can optionally subscribe to completion events
 * for listed objectives, then always refreshes once.
 */
using System.Linq;
using UnityEngine;
using UniRx;

namespace Quests
{

    // Spawn /Destroy number of objects depending on the completion of separate quest objectives.
    sealed class ObjectsSpawnerRelativeToObjectiveCompletion : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] _objectsToSpawn;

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
                    // Completions of objectives that are not in the list do not trigger a refresh.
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
            // Only completed objectives arrive here, so the state equals showOnCompleted.
            Show(showOnCompleted == _questData.IsObjectiveCompleted(objective));
        }

        void RefreshView()
        {
            // The scan follows array priority order, and the first completed entry returns early.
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
            // The message is logged on every refresh, even when no objects are listed.
            Debug.Log($"Show {show}: {gameObject.name}");
			// All objects get the same state. An empty array changes nothing.
			foreach(var o in _objectsToSpawn) o.SetActive(show);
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
