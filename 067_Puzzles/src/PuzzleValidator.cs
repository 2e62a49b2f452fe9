/*
 * Checks the answer from the IAnswer component on the same GameObject against the puzzle in the
 * shared current-puzzle variable. It then broadcasts the result through PuzzleEvents.
 */
using Tools.Interfaces;
using UnityEngine;

namespace Puzzles
{
    [RequireComponent(typeof(IAnswer))]
    public class PuzzleValidator : MonoBehaviour
    {
        [SerializeField]
        private PuzzleReactiveVariable _currentPuzzle;

        public void Validate()
        {
            var answer = GetComponent<IAnswer>().GetAnswer();
            ValidateAnswer(answer);
        }

        private void ValidateAnswer(string answer)
        {
            var puzzle = _currentPuzzle.Value;
            // With no current puzzle, nothing is broadcast.
            if (puzzle == null)
            {
                return;
            }

            var isCorrect = puzzle.IsCorrect(answer);
            PuzzleEvents.Instance.NotifyPuzzleAnswer(puzzle, isCorrect);
        }
    }
}
