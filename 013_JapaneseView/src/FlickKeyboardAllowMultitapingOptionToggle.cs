/*
 * Keeps a toggle in sync with a shared option: the toggle reads its state from the option's
 * reactive property, and switching it writes the new value back.
 */
using UITools;
using UniRx;

namespace Japanese.View
{
    sealed class FlickKeyboardAllowMultitapingOptionToggle : ReactiveToggle
    {
        public override IReadOnlyReactiveProperty<bool> EnableProperty => JapaneseOptions.Instance.AllowFlickKeyboardMultiTaping.Property;

        protected override void SetEnabled(bool isEnabled)
        {
            JapaneseOptions.Instance.AllowFlickKeyboardMultiTaping.Value = isEnabled;
        }
    }
}
