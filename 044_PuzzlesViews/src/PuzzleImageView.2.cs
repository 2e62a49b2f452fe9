/*
 * Shows the current puzzle's image while that puzzle provides one, and hides its own GameObject
 * otherwise, updating whenever the shared puzzle variable changes.
 */
using System;
using UITools;
using UniRx;
using UnityEngine;

namespace Puzzles.Views
{
    internal sealed class PuzzleImageView : BasicImage
    {
        [SerializeField] PuzzleReactiveVariable _currentPuzzle;

        void Start()
        {
            // The subscription ends when the GameObject is destroyed, not when it is deactivated,
            // so a hidden view still gets updates and can show itself again.
            _currentPuzzle.Property.Subscribe(OnDataChanged).AddTo(gameObject);
        }

        void OnDataChanged(PuzzleData puzzle)
        {
            if (puzzle is IPuzzleImage puzzleImage)
                RefreshView(puzzleImage);
            else
                Show(false);
        }

        void RefreshView(IPuzzleImage puzzle)
        {
            if (puzzle == null || !puzzle.HasImage)
            {
                Show(false);
                return;
            }
            
            Show(true);
            SetSprite(puzzle.PuzzleImage);
        }

        void Show(bool show)
        {
            gameObject.SetActive(show);
        }
    }
}
