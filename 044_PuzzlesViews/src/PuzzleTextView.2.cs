/*
 * Does for text what the image view does for images: on each change of the shared puzzle variable
 * it shows the puzzle's text, or hides its GameObject when the puzzle offers no text.
 */
using System;
using TextTools;
using UniRx;
using UnityEngine;

namespace Puzzles.Views
{
    internal sealed class PuzzleTextView : BasicText
    {
        [SerializeField] PuzzleReactiveVariable _currentPuzzle;
        
        void Start()
        {
            _currentPuzzle.Property.Subscribe(OnDataChanged).AddTo(gameObject);
        }

        void OnDataChanged(PuzzleData puzzle)
        {
            // A null puzzle fails this type test, so it also hides the view.
            if (puzzle is IPuzzleText puzzleText)
                RefreshView(puzzleText);
            else
                Show(false);
        }

        void RefreshView(IPuzzleText puzzle)
        {
            if (puzzle == null || !puzzle.HasText)
            {
                Show(false);
                return;
            }
            
            Show(true);
            SetText((string)puzzle.PuzzleText);
        }

        void Show(bool show)
        {
            gameObject.SetActive(show);
        }
    }
}
