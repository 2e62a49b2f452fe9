/*
 * Passes a click to the enclosing block, which steps its choice up or down according to the
 * serialized flag; the block is looked up once in Awake.
 */
using UITools;
using UnityEngine;

namespace Puzzles.Views
{
    internal sealed class CombinationLockIncrementChoiceButton : BasicButton
    {
        [SerializeField] private bool _isUp = default;

        private CombinationLockBlockDataContainer _data;
        
        private void Awake()
        {
            _data = GetComponentInParent<CombinationLockBlockDataContainer>();
        }

        protected override void ClickAction()
        {
            _data.IncrementChoice(_isUp);
        }
    }
}
