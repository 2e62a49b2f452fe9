/*
 * Optional image clue; HasImage reports whether a sprite is set.
 */
using UnityEngine;

namespace Puzzles
{
    public interface IPuzzleImage
    {
        Sprite PuzzleImage { get; }

        public bool HasImage => PuzzleImage != null;
    }
}
