/*
 * Binds a ReactiveToggle to the hearing-impaired accessibility option: the toggle follows the
 * option's property, and user changes write back to its Value.
 */
namespace UITools
{
    using Tools;
    using UniRx;

    internal sealed class HearingImpairedModeOptionToggle : ReactiveToggle
    {
        public override IReadOnlyReactiveProperty<bool> EnableProperty => AccessibilityOptions.Instance.HearingImpairedMode.Property;

        protected override void SetEnabled(bool isEnabled)
        {
            AccessibilityOptions.Instance.HearingImpairedMode.Value = isEnabled;
        }
    }
}
