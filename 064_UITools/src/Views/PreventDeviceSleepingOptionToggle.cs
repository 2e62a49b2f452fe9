/*
 * Ties a toggle to the shared battery option that keeps the device awake, reading its reactive
 * property and storing toggled states back into it.
 */
using UniRx;
using Tools;

// ReSharper disable once CheckNamespace
namespace UITools.Views
{
    internal sealed class PreventDeviceSleepingOptionToggle : ReactiveToggle
    {
        public override IReadOnlyReactiveProperty<bool> EnableProperty => 
            BatteryOptions.Instance.PreventDeviceSleeping.Property;

        protected override void SetEnabled(bool isEnabled) => 
            BatteryOptions.Instance.PreventDeviceSleeping.Value = isEnabled;
    }
}
