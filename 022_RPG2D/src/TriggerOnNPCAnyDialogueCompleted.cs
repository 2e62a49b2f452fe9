/*
 * Fires the base trigger every time any dialogue with the configured NPC finishes, regardless of
 * which dialogue it was or whether it was cancelled.
 */
using Tools;
using Tools2D.NPC;
using UniRx;
using UnityEngine;

namespace RPG2D
{
    internal sealed class TriggerOnNPCAnyDialogueCompleted : BaseTrigger
    {
        [SerializeField]
        private NPCData _npc;
        private void Start()
        {
            NPCDialogueManager.OnDialogueFinished
                .Where(t => t.npc == _npc)
                .Subscribe(_ => Trigger())
                .AddTo(gameObject);
        }
    }
}
