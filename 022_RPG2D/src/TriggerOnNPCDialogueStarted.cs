/*
 * Fires the base trigger each time a dialogue with the configured NPC starts; the subscription
 * ends when the game object is destroyed.
 */
using Tools;
using Tools2D.NPC;
using UniRx;
using UnityEngine;

namespace RPG2D
{
    internal sealed class TriggerOnNPCDialogueStarted : BaseTrigger
    {
        [SerializeField]
        private NPCData _npc;

        private void Start()
        {
             NPCDialogueManager.OnDialogueStarted
                .Where(t => t.npc == _npc)
                .Subscribe(_ => Trigger())
                .AddTo(gameObject);
        }
    }
}
