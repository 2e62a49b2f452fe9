/*
 * Base puzzle asset. Each subtype decides whether a submitted answer string is correct.
 */
using UnityEngine;

namespace Puzzles
{
    public abstract class PuzzleData : ScriptableObject
    {
        public abstract bool IsCorrect(string answer);
    }
}
