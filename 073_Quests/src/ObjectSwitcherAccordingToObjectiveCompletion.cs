/*
 * Shows _completedObject or _notCompletedObject according to a single objective. Awake checks the
 * saved state once. If the objective is not yet completed, Awake can subscribe for its completion.
 */
using UnityEngine;
using UniRx;

namespace Quests
{
    // Show an object depending on the completion of a quest objective
    public class ObjectSwitcherAccordingToObjectiveCompletion : MonoBehaviour
    {
        [SerializeField]
        private GameObject _notCompletedObject;

        [SerializeField]
        private GameObject _completedObject;

         [SerializeField]
        private QuestSaveDataHolder _questSavedData;

        [SerializeField]
        private QuestObjective _objective;  

        [SerializeField]
        private bool _dontListenToObjectiveCompletion;

        void Awake()
        {
            if (_questSavedData.IsObjectiveCompleted(_objective)) {
                Switch(true);
            }
            else {
                Switch(false);

                // When the flag is set, the display stays on the not-completed object for this
                // component's lifetime.
                if (_dontListenToObjectiveCompletion) return;

                _questSavedData.OnObjectiveCompleted
                .Subscribe(tuple => {

                    // Events can only switch the display to completed, never back to not
                    // completed.
                    if(_objective == tuple.Item2) {
                        Switch(true);
                    }

                })
                .AddTo(gameObject);
            }
        }

        /// <summary>
        /// The two objects are always set to opposite states.
        /// </summary>
        void Switch(bool isCompleted)
        {
            _completedObject.SetActive(isCompleted);
            _notCompletedObject.SetActive(!isCompleted);
        }

    }
}
