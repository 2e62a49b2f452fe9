/*
 * Binds a ReactiveToggle to the low-battery warning option: the toggle follows the option's
 * property, and user changes write back to its Value.
 */
namespace UITools
{
    using Tools;
    using UniRx;

    internal sealed class LowBatteryWarningOptionToggle : ReactiveToggle
    {
        public override IReadOnlyReactiveProperty<bool> EnableProperty => BatteryOptions.Instance.LowBatteryWarning.Property;

        protected override void SetEnabled(bool isEnabled)
        {
            BatteryOptions.Instance.LowBatteryWarning.Value = isEnabled;
        }
    }
}
