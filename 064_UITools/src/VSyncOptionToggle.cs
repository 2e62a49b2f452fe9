/*
 * Binds a ReactiveToggle to the VSync display option: the toggle follows the option's property,
 * and user changes write back to its Value.
 */
namespace UITools
{
    using Tools;
    using UniRx;

    internal sealed class VSyncOptionToggle : ReactiveToggle
    {
        public override IReadOnlyReactiveProperty<bool> EnableProperty => DisplayOptions.Instance.VSyncEnabled.Property;

        protected override void SetEnabled(bool isEnabled)
        {
            DisplayOptions.Instance.VSyncEnabled.Value = isEnabled;
        }
    }
}
