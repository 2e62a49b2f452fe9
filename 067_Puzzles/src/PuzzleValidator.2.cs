/*
 * Reads the string from the sibling IAnswer component, checks it against the puzzle held in the
 * shared variable, and broadcasts the result through PuzzleEvents.
 */
using Tools.Interfaces;
using UnityEngine;

namespace Puzzles
{
    [RequireComponent(typeof(IAnswer))]
    public class PuzzleValidator : MonoBehaviour
    {
        // Fields
        [SerializeField]
        private PuzzleReactiveVariable _currentPuzzle;

        // Methods

        public void Validate()
        {
            IAnswer answer = GetComponent<IAnswer>();

            string finalAnswer = answer.GetAnswer();

            ValidateAnswer(finalAnswer);
        }

        private void ValidateAnswer(string answer)
        {
            PuzzleData currentPuzzle = _currentPuzzle.Value;

            // When no puzzle is set, the answer is dropped and no event is raised.
            if (currentPuzzle == null)
            {
                return;
            }

            bool isCorrect = currentPuzzle.IsCorrect(answer);

            PuzzleEvents.Instance.NotifyPuzzleAnswer(currentPuzzle, isCorrect);
        }
    }
}
