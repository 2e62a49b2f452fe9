/*
 * When enabled, reads the current puzzle and hides every block slot. If the puzzle is a
 * combination lock, it activates the first NBlocks slots and gives each one the shared choices and
 * its own initial index.
 */
namespace Puzzles.Views
{
    using UnityEngine;

    internal sealed class CombinationLockBlocksInstantier : MonoBehaviour
    {
        [SerializeField]
        private PuzzleReactiveVariable _currentPuzzle;
        [SerializeField]
        private CombinationLockBlockDataContainer[] _blocks;


        private void OnEnable()
        {
            // The as cast yields null for any other puzzle type, and InitBlocks treats that as
            // nothing to show.
            var puzzle = _currentPuzzle.Value as CombinationLockPuzzleData;
            InitBlocks(puzzle);
        }

        private void InitBlocks(CombinationLockPuzzleData puzzle)
        {
            // Hiding everything first keeps slots left over from a puzzle with more blocks turned
            // off.
            HideAll();

            if (puzzle == null) return;

            var nBlocks = puzzle.NBlocks;
            // NBlocks must not exceed the length of _blocks, or the indexing throws.
            for (int i = 0; i < nBlocks; i++)
            {
                var blockData = _blocks[i];
                blockData.gameObject.SetActive(true);
                blockData.SetValue(puzzle.GetChoices(), puzzle.GetInitIndex(i));
            }
        }

        private void HideAll()
        {
            foreach (var blockData in _blocks)
                blockData.gameObject.SetActive(false);
        }
    }
}
