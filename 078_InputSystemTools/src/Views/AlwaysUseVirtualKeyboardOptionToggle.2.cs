/*
 * Binds an options toggle to the shared AlwaysUseVirtualKeyboard setting: the toggle reads its
 * state from that setting's reactive property and writes each change straight back.
 */
using Tools;
using UITools;
using UniRx;

namespace InputSystemTools.Views
{
    internal sealed class AlwaysUseVirtualKeyboardOptionToggle : ReactiveToggle
    {
        public override IReadOnlyReactiveProperty<bool> EnableProperty =>
        InputOptions.Instance.AlwaysUseVirtualKeyboard.Property;

        protected override void SetEnabled(bool isEnabled)
        {
            InputOptions.Instance.AlwaysUseVirtualKeyboard.Value = isEnabled;
        }
    }
}
