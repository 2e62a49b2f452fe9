/*
 * Activates at most one object from a priority list: the first entry whose objective is completed.
 * If none qualifies, it activates the default object instead. Awake can optionally subscribe to
 * objective-completion events before running the first refresh. An event refresh skips entries
 * flagged DontTriggerFromListening, so those entries can only be chosen by the refresh in Awake.
 */
using System.Linq;
using UnityEngine;
using UniRx;

namespace Quests
{
    // Show multiple objects depending on the completion of separate quest objectives.
    public class MultipleObjectsSwitcherAccordingToObjectiveCompletion : MonoBehaviour
    {
        [SerializeField]
        private GameObject _defaultActiveObject;

        [SerializeField]
        [Tooltip("By priority order.")]
        private ObjectAndObjective[] _objectives;

        [SerializeField]
        private QuestSaveDataHolder _questData;

        [SerializeField]
        private bool _listenToObjectiveCompletion = true;

        void Awake()
        {
            if (_listenToObjectiveCompletion) {
                _questData.OnObjectiveCompleted
                .Subscribe(tuple => {
                    // Only events whose second tuple item matches one of the listed objectives
                    // cause a refresh; any other objective is ignored.
                    if (_objectives.FirstOrDefault(o => o.Objective == tuple.Item2) != null) {
                        RefreshView(true);
                    }
                })
                .AddTo(gameObject);
            }

            RefreshView(false);
        }

        void RefreshView(bool fromListening)
        {

            bool hasAtLeatOneCompletedObjective = false;

            foreach (var oA in _objectives) {
                
                // Only the first completed entry is shown, and every other entry is hidden. For
                // example, if entries A and B are both completed, A is shown and B is hidden.
                // During an event refresh, a flagged entry is hidden and the next completed entry
                // can win.
                if (_questData.IsObjectiveCompleted(oA.Objective) && !hasAtLeatOneCompletedObjective
                    && (!fromListening || !oA.DontTriggerFromListening)) {
                	ShowObject(oA.Object, true);
                	hasAtLeatOneCompletedObjective = true;
                }
                else {
                    ShowObject(oA.Object, false);
                }
            }

            ShowObject(_defaultActiveObject, !hasAtLeatOneCompletedObjective); // show default object if no objective was completed.
        }

        private void ShowObject(GameObject obj, bool show) {
            obj.SetActive(show);
        }

        [System.Serializable]
        class ObjectAndObjective
        {
            public Quest Quest;
            public QuestObjective Objective;
            public GameObject Object;
            public bool DontTriggerFromListening;
        }

    }
}
