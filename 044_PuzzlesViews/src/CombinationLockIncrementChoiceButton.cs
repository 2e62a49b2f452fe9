/*
 * Button that steps its enclosing lock block's choice up or down, depending on _isUp.
 */
namespace Puzzles.Views
{
    using UITools;
    using UnityEngine;

    internal sealed class CombinationLockIncrementChoiceButton : BasicButton
    {
        [SerializeField]
        private bool _isUp;

        private CombinationLockBlockDataContainer _data;


        private void Awake()
        {
            // The container is looked up only once, so the button must already sit under one when
            // it awakes.
            _data = GetComponentInParent<CombinationLockBlockDataContainer>();
        }

        protected override void ClickAction()
        {
            _data.IncrementChoice(_isUp);
        }
    }
}
