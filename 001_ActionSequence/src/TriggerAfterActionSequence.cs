/*
 * Fires this trigger, after an optional delay, when a sequence with the configured tag finishes
 * without being cancelled. It can also require or reject skipped runs.
 */
using System.Linq;
using Tools;
using UniRx;
using UnityEngine;

namespace ActionSequence
{
    /// <summary>
    /// Trigger a different pattern after an action sequence.
    /// </summary>
    sealed class TriggerAfterActionSequence : BaseTrigger
    {
        [SerializeField] float _delaySec;
        [SerializeField] string _actionSequenceTag;
        [SerializeField] bool _dontTriggerIfSkiped;
        [SerializeField] bool _triggerOnlyIfSkipped;

        void Start()
        {
            // When the base class reports no effect, no subscription is made at all.
            if (HasNoEffect()) return;

            ActionSequenceEvents.Instance.OnActionSequenceFinished
                .Where(t => ShouldTrigger(t.Item1.LastSequenceWasSkipped, t.Item1.Tag, t.Item2))
                .DelayInSec(_delaySec)
                .Subscribe(_ => Trigger())
                .AddTo(gameObject);
        }

        /// <summary>
        /// Checks run in order: a cancelled run never triggers, the tag must match exactly, and
        /// then the two skip flags apply. If both skip flags are set, no finish can pass.
        /// </summary>
        bool ShouldTrigger(bool isSkipped, string actionSequenceTag, bool canceled)
        {
            Debug.Log($"On Action sequence finished: {actionSequenceTag}, skipped: {isSkipped}, canceled: {canceled}");

            if (canceled) return false;

            if (_actionSequenceTag != actionSequenceTag) return false;
            if (_triggerOnlyIfSkipped && !isSkipped) return false;
            if (_dontTriggerIfSkiped && isSkipped) return false;

            return true;
        }
    }
}
