/*
 * Binds a toggle to the ZenMode option, reading its reactive property and writing the toggle's
 * state back.
 */
using MelreRo;
using UITools;
using UniRx;

namespace MelreRo.Views
{
    internal sealed class MelreRoZenModeOptionToggle : ReactiveToggle
    {
        public override IReadOnlyReactiveProperty<bool> EnableProperty => 
            MelreRoOptions.Instance.ZenMode.Property;

        protected override void SetEnabled(bool isEnabled)
        {
            MelreRoOptions.Instance.ZenMode.Value = isEnabled;
        }
    }
}
