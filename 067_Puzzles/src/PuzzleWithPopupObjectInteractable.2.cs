/*
 * Interactable that opens a puzzle popup. On interaction it stores its puzzle asset in the shared
 * current-puzzle variable, so validators check answers against it, then opens the popup screen.
 * The returned observable ends once the screen leaves the stack, and that completion fires
 * OnInteractionFinished. Its image comes from the parent SpriteRenderer's sprite, if there is one.
 */
using System;
using Tools;
using Tools2D.Interaction;
using UIFlow;
using UniRx;
using UnityEngine;

namespace Puzzles
{
    internal sealed class PuzzleWithPopupObjectInteractable : MonoBehaviour, IInteractable, IPuzzle
    {
        // Fields

        [SerializeField]
        private PuzzleData _puzzle;

        [SerializeField]
        private PuzzleReactiveVariable _currentPuzzle;

        [SerializeField]
        private UIScreen _puzzlePopupScreen;

        [SerializeField]
        private bool _affectInteractorDirection = true;

        [SerializeField]
        private int _priorityLevel;

        [SerializeField]
        private GameColor _interactionColor;

        private readonly Subject<Unit> _onInteractionFinished = new Subject<Unit>();

        private Sprite _image;

        // Properties

        public Sprite Image => _image;

        public bool IsImpactingInteractorDirection => _affectInteractorDirection;

        public int Priority => _priorityLevel;

        public Transform Transform => transform;

        public Color Color => _interactionColor.Color;

        public IObservable<Unit> OnInteractionFinished => _onInteractionFinished;

        public PuzzleData Puzzle => _puzzle;

        // Methods

        private void Awake()
        {
            (_image) = GetComponentInParent<SpriteRenderer>()?.sprite;
        }

        public void CancelInteraction()
        {
            _puzzlePopupScreen.Close();
        }

        public IObservable<Unit> InteractionAction(Interactor interactor)
        {
            // Set before the popup opens, so the shared variable names this puzzle whenever
            // answers are validated.
            _currentPuzzle.SetValue(_puzzle, false);

            _puzzlePopupScreen.OpenWithReplace();

            // Emits one Unit the first time IsInStack reports false, then completes; DoOnCompleted
            // runs TriggerInteractionFinished after that completion.
            return _puzzlePopupScreen
                .IsInStack
                .Where(s => s == false)
                .Take(1)
                .AsUnitObservable()
                .DoOnCompleted(TriggerInteractionFinished);
        }

        private void TriggerInteractionFinished()
        {
            _onInteractionFinished.OnNext(Unit.Default);
        }

        public void PreInteractionAction(Interactor interactor)
        {
        }
    }
}
