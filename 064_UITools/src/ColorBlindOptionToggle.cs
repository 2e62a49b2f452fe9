/*
 * Binds a ReactiveToggle to the color-blind accessibility option: the toggle follows the option's
 * property, and user changes write back to its Value.
 */
namespace UITools
{
    using Tools;
    using UniRx;

    internal sealed class ColorBlindOptionToggle : ReactiveToggle
    {
        public override IReadOnlyReactiveProperty<bool> EnableProperty => AccessibilityOptions.Instance.ColorBlind.Property;

        protected override void SetEnabled(bool isEnabled)
        {
            AccessibilityOptions.Instance.ColorBlind.Value = isEnabled;
        }
    }
}
