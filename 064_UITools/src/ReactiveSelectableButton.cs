/*
 * Button that toggles a reactive selected flag on each click; Select sets the flag directly from
 * code.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace UITools
{
    [Obsolete]
    public class ReactiveSelectableButton : BasicButton
    {
        private readonly ReactiveProperty<bool> _isSelected = new ReactiveProperty<bool>();
        public IReadOnlyReactiveProperty<bool> IsSelected => _isSelected;

        protected override void ClickAction()
        {
            Toggle();
        }

        public void Select(bool select, bool forceNotify = false)
        {
            // Plain assignment notifies only when the value changes, while forceNotify emits even
            // when the value is unchanged.
            if (forceNotify)
                _isSelected.SetValueAndForceNotify(select);
            else
                _isSelected.Value = select;
        }

        private void Toggle()
        {
            Select(!_isSelected.Value);
        }
    }
}
