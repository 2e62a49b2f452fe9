/*
 * Awake caches the dialogue selector; each InteractionAction asks it for a dialogue and runs it
 * through the shared NPCDialogueManager with _npcData as speaker. CancelInteraction stops whatever
 * dialogue that manager is running. The serialized fields only feed the IInteractable properties
 * the interactor reads, and PreInteractionAction does nothing.
 */
using System;
using Dialogue;
using Tools2D.Interaction;
using Tools2D.NPC;
using UniRx;
using UnityEngine;

namespace RPG2D
{
    /// <summary>
    /// Talks to an NPC: runs the dialogue picked by the sibling selector with this NPC as speaker.
    /// Has no sprite, so views show the NPC's portrait instead.
    /// </summary>
    public sealed class NPCInteractable : MonoBehaviour, IInteractable
    {
        [SerializeField]
        private NPCData _npcData;

        [SerializeField]
        private int _priorityLevel;

        [SerializeField]
        private Tools.GameColor _interactionColor;

        [SerializeField]
        private bool _affectInteractorDirection = true;

        private readonly Subject<Unit> _onInteractionFinished = new Subject<Unit>();

        private IDialogueSelector _dialogueSelector;

        public NPCData NpcData => _npcData;

        public Sprite Image => null;

        public bool IsImpactingInteractorDirection => _affectInteractorDirection;

        public int Priority => _priorityLevel;

        public Transform Transform => transform;

        public Color Color => _interactionColor.Color;

        public IObservable<Unit> OnInteractionFinished => _onInteractionFinished;

        private void Awake()
        {
            // Needs an IDialogueSelector on this same GameObject before any interaction; without
            // one the field stays null.
            _dialogueSelector = GetComponent<IDialogueSelector>();
        }

        public void PreInteractionAction(Interactor interactor)
        {
        }

        public IObservable<Unit> InteractionAction(Interactor interactor)
        {
            // Only completion of the dialogue stream pushes OnInteractionFinished; an error skips
            // it, and the dialogue's own values are turned into Unit.
            return
                NPCDialogueManager.Instance
                    .StartNPCDialogueObservable(_dialogueSelector.GetDialogue(), _npcData)
                    .AsUnitObservable()
                    .DoOnCompleted(() => _onInteractionFinished.OnNext(Unit.Default));
        }

        public void CancelInteraction()
        {
            NPCDialogueManager.Instance.StopDialogue();
        }
    }
}
