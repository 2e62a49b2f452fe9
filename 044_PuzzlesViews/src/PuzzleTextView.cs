/*
 * Shows the current puzzle's text, hiding its own GameObject when the puzzle lacks IPuzzleText or
 * has no text.
 */
namespace Puzzles.Views
{
    using System;
    using TextTools;
    using UniRx;
    using UnityEngine;

    internal sealed class PuzzleTextView : BasicText
    {
        [SerializeField]
        private PuzzleReactiveVariable _currentPuzzle;


        private void Start()
        {
            // The subscription lasts until the GameObject is destroyed, not just while it is
            // enabled. Show deactivates this same object, and the subscription must stay alive to
            // reactivate it.
            _currentPuzzle.Property
                .Subscribe(OnDataChanged)
                .AddTo(gameObject);
        }


        private void OnDataChanged(PuzzleData puzzle)
        {
            // A null puzzle fails the pattern match and is hidden as well.
            if (puzzle is IPuzzleText data)
                RefreshView(data);
            else
                Show(false);
        }
    
        private void RefreshView(IPuzzleText puzzle)
        {
            if (puzzle == null || !puzzle.HasText)
                Show(false);
            else
            {
                Show(true);
                SetText(puzzle.PuzzleText);
            }
        }
    
        private void Show(bool show)
        {
            gameObject.SetActive(show);
        }
    }
}
