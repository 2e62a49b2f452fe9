/*
 * Fires the BaseTrigger once for one objective of one quest, deciding at Start from saved state
 * whether to fire now or wait for the first matching OnObjectiveCompleted notification.
 */
using Tools;
using UnityEngine;
using UniRx;

namespace Quests
{
    public class TriggerAfterObjectiveCompletion
            : BaseTrigger
    {
        [SerializeField] private double _triggerDelaySec;
        [SerializeField] private Quest _quest;
        [SerializeField] private QuestObjective _objective;
        [SerializeField] private bool _triggerOnStartIfCompleted;
        [SerializeField] private bool _dontListenObjectiveCompletion;
        [SerializeField] private QuestSaveDataHolder _questSavedData;

        private void Start()
        {
            // An objective already completed at Start is never listened for; it fires at once,
            // without _triggerDelaySec, and only when _triggerOnStartIfCompleted is set.
            if (_questSavedData.IsObjectiveCompleted(_objective, _quest))
            {
                if (_triggerOnStartIfCompleted)
                    Trigger();
                return;
            }

            if (_dontListenObjectiveCompletion)
                return;

            // Both quest and objective must match, and Take(1) ends the subscription at the first
            // match, ahead of the delay.
            _questSavedData.OnObjectiveCompleted
                .Where(a => a.Item1 == _quest && a.Item2 == _objective)
                .Take(1)
                .DelayInSec(_triggerDelaySec)
                .Subscribe(_ => Trigger())
                .AddTo(gameObject);
        }
    }
}
