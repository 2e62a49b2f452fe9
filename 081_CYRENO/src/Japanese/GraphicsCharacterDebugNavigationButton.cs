using Japanese;
using JapaneseCalligraphy;
using Tools;
using TextTools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UITools;

namespace Japanese
{
    /// <summary>
    /// FR: Permet de naviguer parmi les valeurs du dropdown.
    /// EN: Allow to navigate into the dropdown values.
    /// </summary>
    public class GraphicsCharacterDebugNavigationButton : BasicButton
    {
        [SerializeField] private Dropdown _dropdown = default;
        [SerializeField] private bool _isNext = default;

        /// <summary>
        /// Steps one option forward or back, wrapping at both ends.
        /// </summary>
        protected override void ClickAction() => ChangeDropdownValue(_isNext ? 1 : -1);

        private void ChangeDropdownValue(int inc)
        {
            var val = _dropdown.value + inc;
            var optionCount = _dropdown.options.Count;

            // Wraps around: with 5 options, -1 becomes 4 and 5 becomes 0.
            if(val < 0) val = optionCount - 1;
            else if(val >= optionCount) val = 0;

            _dropdown.value = val;
        }
    }
}
