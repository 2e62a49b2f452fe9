/*
 * Wraps the IInteractable found above its parent, so touching this object's trigger starts that
 * interaction at once: the Interactor runs an AutoInteractor immediately instead of adding it as a
 * candidate. Each member forwards to the wrapped interactable except Transform, which is this
 * object's own. Two subjects report when the auto-interaction begins and when the wrapped action
 * completes.
 */
using System;
using UniRx;
using UnityEngine;

namespace Tools2D.Interaction
{
    public class AutoInteractor : MonoBehaviour, IInteractable
    {
        // Properties

        public Sprite Image => _interactable.Image;
        public bool IsImpactingInteractorDirection => _interactable.IsImpactingInteractorDirection;
        public int Priority => _interactable.Priority;
        public Transform Transform => transform;
        public Color Color => _interactable.Color;
        public IObservable<Unit> OnAutoInteractionStarted => _onAutoInteractionStarted;
        public IObservable<Unit> OnInteractionFinished => _onInteractionFinished;

        // Reactive
        private readonly Subject<Unit> _onAutoInteractionStarted = new Subject<Unit>();
        private readonly Subject<Unit> _onInteractionFinished = new Subject<Unit>();

        // Variables
        IInteractable _interactable;

        // Unity Methods

        private void Awake()
        {
            // Searching from the parent skips this component itself, so the object needs a parent
            // with an IInteractable on it or higher up.
            _interactable = transform.parent.GetComponentInParent<IInteractable>();
        }

        // IInteractable Implementation

        public IObservable<Unit> InteractionAction(Interactor interactor)
        {
            _onAutoInteractionStarted.OnNext(Unit.Default);
            // Finished fires only when the wrapped action completes, not on error or if the
            // subscription is disposed first.
            return _interactable.InteractionAction(interactor).DoOnCompleted(TriggerInteractionFinished);
        }

        private void TriggerInteractionFinished() => _onInteractionFinished.OnNext(Unit.Default);

        public void PreInteractionAction(Interactor interactor) => _interactable.PreInteractionAction(interactor);

        public void CancelInteraction() => _interactable.CancelInteraction();
    }
}
