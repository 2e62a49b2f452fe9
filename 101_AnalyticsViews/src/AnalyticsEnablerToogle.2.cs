/*
 * Binds a toggle to the analytics-enabled setting on the shared AnalyticsOptions instance, both
 * reading and writing it.
 */
using Tools;
using UITools;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Analytics.Views
{
    public class AnalyticsEnablerToogle : ReactiveToggle
    {
        public override IReadOnlyReactiveProperty<bool> EnableProperty => AnalyticsOptions.Instance.AnalyticsEnabled.Property;

        protected override void SetEnabled(bool isEnabled)
        {
            // Writing here changes the same value that EnableProperty exposes.
            AnalyticsOptions.Instance.AnalyticsEnabled.Value = isEnabled;
        }
    }
}
