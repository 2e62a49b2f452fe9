/*
 * Fires the BaseTrigger when one quest is completed: at Start if saved state already shows it and
 * _triggerOnStartIfCompleted is set, or else after the first OnQuestCompleted notification for
 * that quest, delayed by _triggerDelaySec, unless _dontListenCompletion is set.
 */
using Tools;
using UnityEngine;
using UniRx;

namespace Quests
{
    internal sealed class TriggerAfterQuestCompletion
            : BaseTrigger
    {
        [SerializeField] private double _triggerDelaySec;
        [SerializeField] private Quest _quest;
        [SerializeField] private QuestSaveDataHolder _savedData;
        [SerializeField] private bool _triggerOnStartIfCompleted;
        [SerializeField] private bool _dontListenCompletion;

        private void Start()
        {
            if (_savedData.IsQuestCompleted(_quest))
            {
                if (_triggerOnStartIfCompleted)
                    Trigger();
                return;
            }

            if (_dontListenCompletion)
                return;

            // AddTo disposes this subscription together with the GameObject.
            _savedData.OnQuestCompleted
                .Where(q => q == _quest)
                .Take(1)
                .DelayInSec(_triggerDelaySec)
                .Subscribe(_ => Trigger())
                .AddTo(gameObject);
        }
    }
}
