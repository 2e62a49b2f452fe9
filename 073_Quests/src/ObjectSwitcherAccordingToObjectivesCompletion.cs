/*
 * Shows _completedObject once every listed objective of _quest is completed, and
 * _notCompletedObject otherwise. Awake checks the state immediately. If not all objectives are
 * done, Awake can subscribe to completion events, and each one re-evaluates the full list.
 */
using System.Linq;
using UnityEngine;
using UniRx;

namespace Quests
{
    // When all objectives have been completed, show the completed object.
    public class ObjectSwitcherAccordingToObjectivesCompletion : MonoBehaviour
    {
        [SerializeField]
        private GameObject _notCompletedObject;

        [SerializeField]
        private GameObject _completedObject;

         [SerializeField]
        private QuestSaveDataHolder _questSavedData;

        [SerializeField]
        private QuestObjective[] _objectives;

        [SerializeField]
        private Quest _quest;

        [SerializeField]
        private bool _dontListenToObjectiveCompletion;

        void Awake()
        {
            if (AreObjectivesAllCompleted()) {
                Switch(true);
            }
            else {
                Switch(false);

                if (_dontListenToObjectiveCompletion) return;

                _questSavedData.OnObjectiveCompleted
                .Where(o => _objectives.Contains(o.Item2))
                .Subscribe(tuple => {
                    Switch(AreObjectivesAllCompleted());
                })
                .AddTo(gameObject);
            }
        }

        /// <summary>
        /// Each objective is checked against _quest. An empty array counts as all completed, so the
        /// completed object shows at Awake.
        /// </summary>
        bool AreObjectivesAllCompleted() {

            return _objectives.All(o => _questSavedData.IsObjectiveCompleted(o, _quest));
        }

        void Switch(bool isCompleted)
        {
            _completedObject.SetActive(isCompleted);
            _notCompletedObject.SetActive(!isCompleted);
        }

    }
}
