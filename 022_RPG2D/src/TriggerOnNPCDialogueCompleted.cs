/*
 * Fires the base trigger when a dialogue with the configured NPC finishes and the end-dialogue
 * holder contains the configured node. It can be limited to cancelled dialogues and delayed by a
 * timer.
 */
using Dialogue;
using System;
using Tools;
using Tools2D.NPC;
using UniRx;
using UnityEngine;

namespace RPG2D
{
    internal sealed class TriggerOnNPCDialogueCompleted : BaseTrigger
    {
        [SerializeField]
        private NPCData _npc;
        [SerializeField]
        private DialogueNodeData _dialogue;
        [SerializeField]
        private ReactiveDialogueNodeDataHolder _endDialogueData;
        [SerializeField]
        private bool _onlyIfCanceled;
        [SerializeField]
        private float _delaySec;
        private void Start()
        {
            NPCDialogueManager.OnDialogueFinished
                .Where(t => ShouldTrigger(t.npc, t.canceled))
                .DelayFrame(1)
                .Subscribe(_ => OnNPCDialogueFinished())
                .AddTo(gameObject);
        }

        private bool ShouldTrigger(NPCData npc, bool canceled)
        {
            if(npc != _npc)
            {
                return false;
            }

            // With _onlyIfCanceled set, a dialogue that completes normally is ignored; otherwise
            // both outcomes pass.
            if(_onlyIfCanceled)
            {
                return canceled;
            }

            return true;
        }

        private void OnNPCDialogueFinished()
        {
            // Filtering by NPC alone is not enough: this check ensures only the configured node
            // fires the trigger.
            if(_endDialogueData.Value == _dialogue)
            {
                if(_delaySec > 0f)
                {
                    Observable.Timer(TimeSpan.FromSeconds(_delaySec)).Subscribe(_ => Trigger()).AddTo(gameObject);
                }
                else
                {
                    Trigger();
                }
            }
        }
    }
}
