/*
 * Builds the combination lock's submitted answer by joining, in array order, the current value of
 * each block whose GameObject is active in the hierarchy. PuzzleValidator reads the result through
 * IAnswer.
 */
using System.Text;
using Tools.Interfaces;
using UnityEngine;

namespace Puzzles
{
    internal sealed class CombinationLockAnswerProvider : MonoBehaviour, IAnswer
    {
        [SerializeField]
        private CombinationLockBlockDataContainer[] _blocks;

        public string GetAnswer()
        {
            var builder = new StringBuilder();
            foreach (var combinationLockBlockDataContainer in _blocks)
            {
                if (combinationLockBlockDataContainer.IsActivated())
                {
                    builder.Append(combinationLockBlockDataContainer.GetAnswer());
                }
            }

            return builder.ToString();
        }
    }
}
