/*
 * Two-way binds a dropdown to the shared kana-type option by converting between the stored string
 * and its position in a fixed list.
 */
using NinjaKana;
using Tools;
using TextTools;
using UniRx;

namespace NinjaKana.Views
{
    public class NinjaKanaTypeDropdown : ReactiveTMPDropdown
    {
        /// <summary>
        /// Returns the string's position, so "Hiragana" gives 1. Any string not in the list gives
        /// -1.
        /// </summary>
        protected override IReadOnlyReactiveProperty<int> ReactiveProperty =>
            NinjaKanaOptions.Instance.KanaTypeOption.Property.Select(str =>
                {
                    var index = 0;
                    foreach (var opt in _options)
                    {
                        if (str == opt) return index;
                        index++;
                    }
                    return -1;
                }).ToReactiveProperty();

        /// <summary>
        /// The order must match the dropdown's entries.
        /// </summary>
        private static readonly string[] _options = { "all", "Hiragana", "Katakana" };

        /// <summary>
        /// Value must be 0–2 because it indexes the list directly.
        /// </summary>
        protected override void SetValue(int value)
        {
            NinjaKanaOptions.Instance.KanaTypeOption.Value = _options[value];
        }

        protected override string[] GetOptions()
        {
            return null;
        }
    }
}
