/*
 * Tracks the interactables whose triggers this object overlaps and chooses one as Target, then
 * runs interactions on request. Trigger enter and exit maintain the candidate list. RefreshTarget
 * re-ranks it on those events and whenever the DirectionDataContainer's movement changes. An
 * AutoInteractor is never a candidate: entering it bounces the body back and interacts at once.
 * Interact records the target, raises OnInteractionStarted and calls PreInteractionAction, then
 * subscribes to the optional animation followed by the interaction action, keeping one running
 * subscription at a time.
 */
using Tools2D.Direction;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Tools2D.Interaction
{
    public sealed class Interactor : MonoBehaviour
    {
        // Inspector
        [SerializeField]
        private float _bouceDeltaOnAutoInteraction = 0.5f;

        // Properties
        public IReadOnlyReactiveProperty<IInteractable> Target => _target;

        public IObservable<IInteractable> OnInteractionStarted => _onInteractionStarted;

        public IReadOnlyReactiveProperty<bool> Enabled => _enabled;

        // Reactive
        private readonly ReactiveProperty<IInteractable> _target = new ReactiveProperty<IInteractable>();
        private readonly List<IInteractable> _targetCandidates = new List<IInteractable>();
        private readonly Subject<IInteractable> _onInteractionStarted = new Subject<IInteractable>();
        private readonly SerialDisposable _interactionDisposable = new SerialDisposable();
        private readonly ReactiveProperty<bool> _enabled = new ReactiveProperty<bool>(true);

        // Variables
        private DirectionDataContainer _directionDataContainer;
        private IInteractable _currentInteractable;
        private Rigidbody2D _rb;

        // UNITY

        private void Awake()
        {
            _directionDataContainer = GetComponent<DirectionDataContainer>();
            _rb = GetComponent<Rigidbody2D>();
            _ = _directionDataContainer
                .MovementProperty
                .Subscribe(_ => RefreshTarget())
                .AddTo(gameObject);
        }

        // PUBLIC METHODS

        public void Interact()
        {
            Interact(Target.Value);
        }

        public void Enable(bool enable) => _enabled.Value = enable;

        // PRIVATE METHODS

        private void OnDestroy()
        {
            _interactionDisposable.Disposable?.Dispose();
        }

        public void Interact(IInteractable interactable)
        {
            if (interactable == null || !_enabled.Value)
            {
                return;
            }

            _target.Value = interactable;
            _onInteractionStarted.OnNext(interactable);

            _currentInteractable = interactable;

            interactable.PreInteractionAction(this);

            // Assigning the serial disposable disposes the previous interaction's subscription.
            // _currentInteractable is cleared when the action emits a value, not when it
            // completes.
            _interactionDisposable.Disposable = GetInteractionAction(interactable)
                .Subscribe(_ => _currentInteractable = null);

            if (interactable.IsImpactingInteractorDirection)
            {
                // Turns toward the target: spinning stops first, then the direction points from
                // this object to the interactable.
                _directionDataContainer?.SetIsSpinning(false);
                _directionDataContainer?.SetDirection(interactable.Transform.position - transform.position);
            }
        }

        private IObservable<Unit> GetInteractionAction(IInteractable interactable)
        {
            var interactionAnimator = interactable.Transform.GetComponent<IInteractionAnimator>();
            if (interactionAnimator == null)
            {
                return interactable.InteractionAction(this);
            }

            // The animation runs first, and InteractionAction is only called once the animation
            // observable has finished. For an AutoInteractor, its start signal therefore fires
            // after the animation.
            return interactionAnimator
                .Animate(this)
                .ContinueWith(_ => interactable.InteractionAction(this));
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            InteractionCheck(collision.GetComponent<IInteractable>());
        }

        private void InteractionCheck(IInteractable interactable)
        {
            if (interactable == null)
            {
                return;
            }
            switch (interactable)
            {
                case AutoInteractor _:
                    SmallBounceBack();
                    Interact(interactable);
                    return;

                default:
                    // The list accepts duplicates, so each enter adds an entry and each exit
                    // removes only one.
                    _targetCandidates.Add(interactable);
                    RefreshTarget();
                    break;
            }
        }

        private void SmallBounceBack()
        {
            // Moves the body opposite its facing direction. For example, if the direction converts
            // to (1, 0) and the delta is 0.5, the body moves 0.5 units left.
            Vector2 reverseVector = -_directionDataContainer.DirectionProperty.Value.ToVector2() * _bouceDeltaOnAutoInteraction;

            Vector2 newPosition = _rb.position + reverseVector;

            _rb.MovePosition(newPosition);
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            IInteractable interactable = collision.GetComponent<IInteractable>();
            if (interactable != null)
            {
                _targetCandidates.Remove(interactable);
                RefreshTarget();
            }
        }

        private void RefreshTarget()
        {
            // Ranks by priority, then prefers candidates the interactor is facing, then the
            // nearest. Example: two priority-2 candidates, A behind at 1 unit and B ahead at 3
            // units, yield B. An empty list yields null, and the reactive property only notifies
            // when the chosen target changes.
            _target.Value = _targetCandidates
                .OrderByDescending(t => t.Priority)
                .ThenByDescending(t => _directionDataContainer.CurrentDirection.IsFacing(transform.position, t.Transform.position) ? 1 : 0)
                .ThenBy(i => Vector2.Distance(transform.position, i.Transform.position))
                .FirstOrDefault();
        }

        public bool IsPartOfTargetCandidate(IInteractable interactable) => _targetCandidates.Any(t => t == interactable);

        public void StopCurrentInteraction()
        {
            if (_currentInteractable == null)
            {
                return;
            }
            // Does nothing once the action has emitted a value, since that clears
            // _currentInteractable.
            _currentInteractable.CancelInteraction();
        }

        // End of class
    }
}
