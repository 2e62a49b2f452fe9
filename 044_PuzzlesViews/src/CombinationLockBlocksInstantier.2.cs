/*
 * Each time it is enabled, this hides every block. If the current puzzle is a combination lock
 * puzzle, it then activates the first NBlocks blocks and gives each the shared choices and its own
 * start index.
 */
using UnityEngine;

namespace Puzzles.Views
{
    internal sealed class CombinationLockBlocksInstantier : MonoBehaviour
    {
        [SerializeField] private PuzzleReactiveVariable _currentPuzzle = default;
        [SerializeField] private CombinationLockBlockDataContainer[] _blocks = default;
        
        private void OnEnable()
        {
            InitBlocks(_currentPuzzle.Value as CombinationLockPuzzleData);
        }
        
        private void InitBlocks(CombinationLockPuzzleData puzzle)
        {
            HideAll();
            
            // With no puzzle, or a puzzle of another type, every block stays hidden.
            if (puzzle == default) return;
            
            var nBlocks = puzzle.NBlocks;
            for (var i = 0; i < nBlocks; ++i)
            {
                // NBlocks must not exceed the serialized block array's length, or this indexing
                // throws.
                var block = _blocks[i];
                block.gameObject.SetActive(true);
                block.SetValue(puzzle.GetChoices(), puzzle.GetInitIndex(i));
            }
        }

        private void HideAll()
        {
            foreach (var block in _blocks)
            {
                block.gameObject.SetActive(false);
            }
        }
    }
}
