/*
 * Exposes a clue text. The default HasText is false when the text is null.
 */
using Tools;

namespace Puzzles
{
    public interface IPuzzleText
    {
        GameText PuzzleText { get; }
        bool HasText => PuzzleText != null;
    }
}
