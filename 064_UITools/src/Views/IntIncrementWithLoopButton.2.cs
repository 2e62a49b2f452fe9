/*
 * Steps a shared integer up or down by one on each click, wrapping around the range 0 to _max.
 */
#nullable enable
using UnityEngine;
using Tools;

namespace UITools.Views
{
    internal sealed class IntIncrementWithLoopButton : BasicButton
    {
        [SerializeField] bool _isMinus = false;
        [SerializeField] int _max = 0;
        [SerializeField] ReactiveIntDataContainer? _data = null;

        protected override void ClickAction()
        {
            int value = _data!.Value;
            value += _isMinus ? -1 : 1;

            // With _max 3, decrementing from 0 gives 3 and incrementing from 3 gives 0.
            if (value < 0) { value = _max; }
            if (value > _max) { value = 0; }

            _data!.SetValue(value);
        }
    }
}
