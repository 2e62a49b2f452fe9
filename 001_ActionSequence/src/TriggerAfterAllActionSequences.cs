/*
 * Records the tags of finished, non-cancelled sequences and fires once every configured tag has
 * been seen, either at once or after a delay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tools;
using UITools.Animation;
using UniRx;
using UnityEngine;

namespace ActionSequence
{
    /// <summary>
    /// Triggers a pattern after a list action sequences. Listen to each action sequence that finishes, and remembers it.
    /// When all the action sequences finished, triggers.
    /// </summary>
    sealed class TriggerAfterAllActionSequences : BaseTrigger
    {
        /// <summary>
        /// Never cleared, so once all tags have been seen, each later non-cancelled finish of any
        /// sequence calls Trigger again.
        /// </summary>
        readonly HashSet<string> _actionSequenceCompleted = new HashSet<string>();

        [SerializeField] float _delaySec;
        [SerializeField] string[] _actionSequenceTags;

        void Start()
        {
            if (HasNoEffect()) return;

            ActionSequenceEvents.Instance.OnActionSequenceFinished
                .Subscribe(t => OnActionSequenceFinished(t.Item1.LastSequenceWasSkipped, t.Item1.Tag, t.Item2))
                .AddTo(gameObject);
        }

        void OnActionSequenceFinished(bool wasSkipped, string actionSequenceTag, bool canceled)
        {
            // Cancelled runs are not recorded, so they never count toward completion; wasSkipped
            // is not read.
            if (canceled) return;

            _actionSequenceCompleted.Add(actionSequenceTag);

            if (!ShouldTrigger()) return;

            // A delay of zero or less calls Trigger synchronously instead of scheduling a timer.
            if (_delaySec > 0)
                Observable.Timer(TimeSpan.FromSeconds(_delaySec))
                    .Subscribe(_ => Trigger())
                    .AddTo(gameObject);
            else
                Trigger();
        }

        /// <summary>
        /// With tags {A, B}, finishing A returns false and a later B returns true. An empty tag
        /// list skips the loop and returns true.
        /// </summary>
        bool ShouldTrigger()
        {
            foreach (string actionSequenceTag in _actionSequenceTags)
            {
                if (!_actionSequenceCompleted.Contains(actionSequenceTag))
                    return false;
            }

            return true;
        }
    }
}
