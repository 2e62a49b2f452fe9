/*
 * Binds an options toggle to the shared DisplayKeyboardHints setting, reading the toggle state
 * from its reactive property and writing changes straight back.
 */
using Tools;
using UITools;
using UniRx;

namespace InputSystemTools.Views
{
    internal sealed class DisplayKeyboardHintOptionToggle : ReactiveToggle
    {
        public override IReadOnlyReactiveProperty<bool> EnableProperty =>
        InputOptions.Instance.DisplayKeyboardHints.Property;

        protected override void SetEnabled(bool isEnabled)
        {
            InputOptions.Instance.DisplayKeyboardHints.Value = isEnabled;
        }
    }
}
