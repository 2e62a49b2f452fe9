/*
 * Base asset for puzzles that judge a submitted string answer.
 */
using UnityEngine;

namespace Puzzles
{
    public abstract class PuzzleData : ScriptableObject
    {
        public abstract bool IsCorrect(string answer);
    }
}
