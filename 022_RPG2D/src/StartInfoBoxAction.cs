/*
 * Shows a series of info texts through the DialogueManager singleton, optionally after a delay.
 * The step finishes when that display observable finishes.
 */
using ActionSequence;
using System;
using Tools;
using UniRx;
using UnityEngine;

namespace RPG2D
{
    public class StartInfoBoxAction : BaseAction
    {
        [SerializeField]
        private GameText[] _texts;

        [SerializeField]
        private float _delaySec;



        public override IObservable<Unit> PerformAction(BaseAction previousAction)
        {
            // With a positive delay, the display is requested only after the delay elapses
            // following subscription. Otherwise it is requested immediately.
            if (_delaySec > 0)
            {
                return
                    Observable.ReturnUnit().DelayInSec(_delaySec)
                        .ContinueWith(_ =>
                        {
                            return GetObservable();
                        });
            }
            
            return GetObservable();
        }

        private IObservable<Unit> GetObservable()
        {
            return Dialogue.DialogueManager.Instance.DisplayTextInfoObservable(_texts);
        }

        /// <summary>
        /// Skipping cancels whatever dialogue the manager is showing.
        /// </summary>
        public override void SkipAction()
        {
            Dialogue.DialogueManager.Instance.CancelDialogue();
        }
    }
}
