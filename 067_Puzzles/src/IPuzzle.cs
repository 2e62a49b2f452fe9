/*
 * Lets a component expose its puzzle asset so that child triggers can look it up.
 */
namespace Puzzles
{
    public interface IPuzzle
    {
        PuzzleData Puzzle { get; }
    }
}
