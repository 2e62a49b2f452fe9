/*
 * Exposes a clue sprite. The default HasImage is false when the sprite is null.
 */
using UnityEngine;

namespace Puzzles
{
    public interface IPuzzleImage
    {
        Sprite PuzzleImage { get; }

        bool HasImage => PuzzleImage != null;
    }
}
