/*
 * Binds a UI toggle to the HideCursorAfterInactivity input option, reading from its reactive
 * property and writing user changes back.
 */
using UniRx;

namespace InputSystemTools.Views
{
    internal sealed class HideCursorAfterInactivityOptionToggle : UITools.ReactiveToggle
    {
        public override IReadOnlyReactiveProperty<bool> EnableProperty => InputOptions.Instance.HideCursorAfterInactivity.Property;

        protected override void SetEnabled(bool isEnabled)
        {
            InputOptions.Instance.HideCursorAfterInactivity.Value = isEnabled;
        }
    }
}
