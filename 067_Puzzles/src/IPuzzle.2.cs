/*
 * Exposes the puzzle asset that a component belongs to.
 */
namespace Puzzles
{
    public interface IPuzzle
    {
        public PuzzleData Puzzle { get; }
    }
}
