/*
 * Optional text clue; HasText reports whether a GameText is set.
 */
using Tools;

namespace Puzzles
{
    public interface IPuzzleText
    {
        GameText PuzzleText { get; }

        public bool HasText => PuzzleText != null;
    }
}
