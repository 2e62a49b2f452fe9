/*
 * Shows the current puzzle's image, hiding its own GameObject when the puzzle lacks IPuzzleImage
 * or has no image.
 */
namespace Puzzles.Views
{
    using UITools;
    using UniRx;
    using UnityEngine;

    internal sealed class PuzzleImageView : BasicImage
    {
        [SerializeField]
        private PuzzleReactiveVariable _currentPuzzle;


        private void Start()
        {
            // The subscription is not tied to enable and disable. Show deactivates this very
            // GameObject, so the subscription must keep running while it is inactive in order to
            // show it again.
            _currentPuzzle.Property
                .Subscribe(OnDataChanged)
                .AddTo(gameObject);
        }


        private void OnDataChanged(PuzzleData puzzle)
        {
            // A null puzzle fails the pattern match and is hidden too.
            if (puzzle is IPuzzleImage data)
                RefreshView(data);
            else
                Show(false);
        }
    
        private void RefreshView(IPuzzleImage puzzle)
        {
            if (puzzle == null || !puzzle.HasImage)
                Show(false);
            else
            {
                Show(true);
                SetSprite(puzzle.PuzzleImage);
            }
        }
    
        private void Show(bool show)
        {
            gameObject.SetActive(show);
        }
    }
}
