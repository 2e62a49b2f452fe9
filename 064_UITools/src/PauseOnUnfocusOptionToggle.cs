/*
 * Binds a ReactiveToggle to the pause-on-unfocus accessibility option: the toggle follows the
 * option's property, and user changes write back to its Value.
 */
namespace UITools
{
    using Tools;
    using UniRx;

    internal sealed class PauseOnUnfocusOptionToggle : ReactiveToggle
    {
        public override IReadOnlyReactiveProperty<bool> EnableProperty => AccessibilityOptions.Instance.PauseOnUnFocus.Property;

        protected override void SetEnabled(bool isEnabled)
        {
            AccessibilityOptions.Instance.PauseOnUnFocus.Value = isEnabled;
        }
    }
}
