/*
 * Binds a toggle to the MuteMusic option, reading its reactive property and writing the toggle's
 * state back.
 */
using MelreRo;
using UITools;
using UniRx;

namespace MelreRo.Views
{
    internal sealed class MelreRoMuteMusicOptionToggle : ReactiveToggle
    {
        public override IReadOnlyReactiveProperty<bool> EnableProperty => 
            MelreRoOptions.Instance.MuteMusic.Property;

        protected override void SetEnabled(bool isEnabled)
        {
            MelreRoOptions.Instance.MuteMusic.Value = isEnabled;
        }
    }
}
