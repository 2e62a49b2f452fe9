/*
 * Binds a ReactiveToggle to the left-handed accessibility option: the toggle follows the option's
 * property, and user changes write back to its Value.
 */
namespace UITools
{
    using Tools;
    using UniRx;

    internal sealed class LeftHandedModeOptionToggle : ReactiveToggle
    {
        public override IReadOnlyReactiveProperty<bool> EnableProperty => AccessibilityOptions.Instance.LeftHandedMode.Property;

        protected override void SetEnabled(bool isEnabled)
        {
            AccessibilityOptions.Instance.LeftHandedMode.Value = isEnabled;
        }
    }
}
