/*
 * Binds a dropdown to the shared kana-selection option, which is stored as one of three strings
 * whose array position is the dropdown index. In demo builds, every path forces index 0.
 */
using NinjaKana;
using Tools;
using TextTools;
using UniRx;

namespace NinjaKana.Views
{
    public class NinjaKanaSelectionDropdown : ReactiveTMPDropdown
    {
        /// <summary>
        /// Maps the stored string to its position, so "custom" gives 2. Unknown strings and every
        /// demo build give 0.
        /// </summary>
        protected override IReadOnlyReactiveProperty<int> ReactiveProperty =>
            NinjaKanaOptions.Instance.KanaSelectionOption.Property.Select(str =>
                {
                    var index = 0;
                    if (!Tools.Utils.IsDemo())
                    {
                        foreach (var opt in _options)
                        {
                            if (str == opt) return index;
                            index++;
                        }
                    }
                    return 0;
                }).ToReactiveProperty();

        /// <summary>
        /// The order must match the dropdown's entries, because the index and the string are
        /// converted by position.
        /// </summary>
        private static readonly string[] _options = { "onlyUnlocked", "all", "custom" };

        /// <summary>
        /// Resets the visible selection each time the dropdown is enabled in a demo build.
        /// </summary>
        private void OnEnable()
        {
            if (Tools.Utils.IsDemo())
            {
                _dropdown.value = 0;
            }
        }

        protected override void SetValue(int value)
        {
            // An index outside 0–2, or any index in a demo build, falls back to 0 and stores
            // "onlyUnlocked". The dropdown is moved back only if it shows something else.
            if (value < 0 || value >= _options.Length || Tools.Utils.IsDemo())
            {
                value = 0;
                if (_dropdown.value != 0)
                {
                    _dropdown.value = 0;
                }
            }
            NinjaKanaOptions.Instance.KanaSelectionOption.Value = _options[value];
        }

        protected override string[] GetOptions()
        {
            return null;
        }
    }
}
