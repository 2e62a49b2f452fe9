/*
 * Binds a ReactiveToggle to the game-resumer screen's Disabled option: the toggle mirrors that
 * property, and user changes are written back to it.
 */
namespace UITools
{
    using Tools;
    using UniRx;

    internal sealed class GameResumerScreenDisableOptionToggle : ReactiveToggle
    {
        public override IReadOnlyReactiveProperty<bool> EnableProperty => GameResumerScreenOptions.Instance.Disabled.Property;

        protected override void SetEnabled(bool isEnabled)
        {
            GameResumerScreenOptions.Instance.Disabled.Value = isEnabled;
        }
    }
}
