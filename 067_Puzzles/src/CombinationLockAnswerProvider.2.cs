/*
 * Builds the entered code by joining, in array order, the current strings of each block whose
 * GameObject is active in the hierarchy; inactive blocks add nothing.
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
            StringBuilder builder = new StringBuilder();

            foreach (CombinationLockBlockDataContainer block in _blocks)
            {
                if (block.IsActivated())
                {
                    builder.Append(block.GetAnswer());
                }
            }

            return builder.ToString();
        }
    }
}
