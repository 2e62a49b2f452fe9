/*
 * Binds a UI toggle to the DisplayKeyboardHints input option, reading from its reactive property
 * and writing user changes back.
 */
using UniRx;

namespace InputSystemTools.Views
{
    internal sealed class DisplayKeyboardHintOptionToggle : UITools.ReactiveToggle
    {
        public override IReadOnlyReactiveProperty<bool> EnableProperty => InputOptions.Instance.DisplayKeyboardHints.Property;

        protected override void SetEnabled(bool isEnabled)
        {
            InputOptions.Instance.DisplayKeyboardHints.Value = isEnabled;
        }
    }
}
