/*
 * Binds a UI toggle to the shared AlwaysUseVirtualKeyboard input option, reading its state from
 * the option's reactive property and writing user changes straight back.
 */
using UniRx;

namespace InputSystemTools.Views
{
    internal sealed class AlwaysUseVirtualKeyboardOptionToggle : UITools.ReactiveToggle
    {
        public override IReadOnlyReactiveProperty<bool> EnableProperty =>
            InputOptions.Instance.AlwaysUseVirtualKeyboard.Property;

        protected override void SetEnabled(bool isEnabled)
        {
            InputOptions.Instance.AlwaysUseVirtualKeyboard.Value = isEnabled;
        }
    }
}
