/*
 * Runs an NPC dialogue as a sequence step after an optional delay, using the NPCDialogueManager
 * singleton.
 */
using ActionSequence;
using Dialogue;
using System;
using Tools;
using Tools2D.NPC;
using UniRx;
using UnityEngine;

namespace RPG2D
{
    public class StartNPCDialogueAction : BaseAction
    {
        [SerializeField]
        private DialogueNodeData _dialogue;

        [SerializeField]
        private NPCData _npc;

        [SerializeField]
        private float _delaySec;

        [SerializeField]
        private bool _allowSkip;

        public override IObservable<Unit> PerformAction(BaseAction previousAction)
        {
            if(_delaySec > 0)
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

        /// <summary>
        /// _allowSkip is passed as the dialogue's exitable flag. A false result, which means the
        /// dialogue was canceled or another was already running, becomes an
        /// OperationCanceledException error. The sequence therefore sees a failure rather than a
        /// normal finish.
        /// </summary>
        private IObservable<Unit> GetObservable()
        {
            return
                NPCDialogueManager.Instance.StartNPCDialogueObservable(_dialogue, _npc, _allowSkip)
                .SelectMany(success => {
                    return success ? Observable.ReturnUnit() : Observable.Throw<Unit>(new OperationCanceledException("Dialogue was cancelled."));
                });
        }

        /// <summary>
        /// Skipping cancels directly through the DialogueManager singleton rather than through the
        /// NPC manager.
        /// </summary>
        public override void SkipAction()
        {
            DialogueManager.Instance.CancelDialogue();
        }
    }
}
