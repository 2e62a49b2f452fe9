/*
 * Binds a reactive toggle to the shared analytics-enabled option, reading its state from the
 * option's property and writing changes to its value.
 */
using Tools;
using UITools;
using UniRx;

namespace Analytics.Views
{
    public class AnalyticsEnablerToogle : ReactiveToggle
    {
        public override IReadOnlyReactiveProperty<bool> EnableProperty => AnalyticsOptions.Instance.AnalyticsEnabled.Property;

        protected override void SetEnabled(bool isEnabled) => AnalyticsOptions.Instance.AnalyticsEnabled.Value = isEnabled;
    }
}
