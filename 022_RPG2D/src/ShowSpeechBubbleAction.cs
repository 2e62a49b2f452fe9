/*
 * Makes a speaker show a speech bubble, with the given dialogue or its default when none is set.
 * The step stays open until speaking ends.
 */
using ActionSequence;
using SpeechBubble;
using System;
using Tools;
using UniRx;
using UnityEngine;

namespace RPG2D
{
    public class ShowSpeechBubbleAction : BaseAction
    {
        [SerializeField]
        [Tooltip("Delay is after the action here")]
        private float _delaySec;

        [SerializeField]
        private BubbleSpeaker _speaker;

        [SerializeField]
        private BubbleDialogue _dialogue;



        public override IObservable<Unit> PerformAction(BaseAction previousAction)
        {
            IObservable<Unit> unit = _dialogue != null ? _speaker.SpeakObservable(_dialogue) : _speaker.SpeakObservable();

            // A positive delay is applied after the speech observable's emissions, not before
            // speaking starts.
            if (_delaySec > 0)
            {
                unit = unit.DelayInSec(_delaySec);
            }

            return unit;
        }

        /// <summary>
        /// Skipping cancels the speaker's current bubble.
        /// </summary>
        public override void SkipAction()
        {
            _speaker.Cancel();
        }
    }
}
