/*
 * Binds a ReactiveToggle to the screen-shake-disabled accessibility option: the toggle follows the
 * option's property, and user changes write back to its Value.
 */
namespace UITools
{
    using Tools;
    using UniRx;

    internal sealed class ScreenShakeDisableOptionToggle : ReactiveToggle
    {
        public override IReadOnlyReactiveProperty<bool> EnableProperty => AccessibilityOptions.Instance.ScreenShakeDisabled.Property;

        protected override void SetEnabled(bool isEnabled)
        {
            AccessibilityOptions.Instance.ScreenShakeDisabled.Value = isEnabled;
        }
    }
}
