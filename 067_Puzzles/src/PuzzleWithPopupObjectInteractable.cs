/*
 * Makes a scene object an interactable that opens a puzzle popup. Interacting stores its puzzle in
 * the shared current-puzzle variable, opens the screen, and reports completion once the screen
 * leaves the UI stack. Display values come from serialized fields, and the icon is taken from a
 * SpriteRenderer on this object or a parent during Awake.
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
        private readonly Subject<Unit> _onInteractionFinished = new Subject<Unit>();

        [SerializeField]
        private bool _affectInteractorDirection = true;

        [SerializeField]
        private PuzzleData _puzzle;

        [SerializeField]
        private PuzzleReactiveVariable _currentPuzzle;

        [SerializeField]
        private UIScreen _puzzlePopupScreen;

        [SerializeField]
        private int _priorityLevel;

        [SerializeField]
        private GameColor _interactionColor;

        private Sprite _image;

        public Sprite Image => _image;

        public bool IsImpactingInteractorDirection => _affectInteractorDirection;

        public int Priority => _priorityLevel;

        public Transform Transform => transform;

        public Color Color => _interactionColor.Color;

        public PuzzleData Puzzle => _puzzle;

        public IObservable<Unit> OnInteractionFinished => _onInteractionFinished;

        private void Awake()
        {
            // Searches this object and its parents. With no SpriteRenderer, the image stays null.
            _image = GetComponentInParent<SpriteRenderer>()?.sprite;
        }

        public void CancelInteraction()
        {
            _puzzlePopupScreen.Close();
        }

        public IObservable<Unit> InteractionAction(Interactor interactor)
        {
            _currentPuzzle.SetValue(_puzzle, false);
            _puzzlePopupScreen.OpenWithReplace();
            // Emits once, on the first false IsInStack value, then completes and fires
            // OnInteractionFinished. As with any Rx chain, none of this runs until the caller
            // subscribes.
            return _puzzlePopupScreen
                   .IsInStack
                   .Where(s => !s)
                   .Take(1)
                   .AsUnitObservable()
                   .DoOnCompleted((TriggerInteractionFinished));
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
