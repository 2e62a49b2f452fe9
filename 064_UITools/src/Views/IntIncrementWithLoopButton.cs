/*
 * Button that steps a ReactiveIntDataContainer's value by one up or down, wrapping within 0 to
 * _max.
 */
namespace UITools.Views
{
    using Tools;
    using UnityEngine;

    internal sealed class IntIncrementWithLoopButton : BasicButton
    {
        [SerializeField]
        private bool _isMinus;

        [SerializeField]
        private int _max;

        [SerializeField]
        private ReactiveIntDataContainer _data;

        protected override void ClickAction()
        {
            var val = _data.Value;

            val += _isMinus ? -1 : 1;
            // With _max 5: 0 - 1 gives -1, which becomes 5, and 5 + 1 gives 6, which becomes 0.
            if (val < 0)
            {
                val = _max;
            }

            // A stored value above _max also wraps; 9 minus 1 gives 8, which becomes 0.
            if (val > _max)
            {
                val = 0;
            }

            _data.SetValue(val, false);
        }
    }
}
