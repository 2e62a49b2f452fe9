/*
 * Binds a ReactiveToggle to the windowed-mode display option: the toggle follows the option's
 * property, and user changes write back to its Value.
 */
namespace UITools
{
    using Tools;
    using UniRx;

    internal sealed class WindowedModeOptionToggle : ReactiveToggle
    {
        public override IReadOnlyReactiveProperty<bool> EnableProperty => DisplayOptions.Instance.WindowedMode.Property;

        protected override void SetEnabled(bool isEnabled)
        {
            DisplayOptions.Instance.WindowedMode.Value = isEnabled;
        }
    }
}
