/*
 * Ties a toggle to the shared mute setting: EnableProperty exposes
 * AudioOptions.Instance.Mute.Property, and SetEnabled writes the new state to Mute.Value.
 */
using UITools;
using AudioTools;
using UniRx;

namespace AudioTools.Views
{

    public class AudioMuteToggle : ReactiveToggle
    {
        public override IReadOnlyReactiveProperty<bool> EnableProperty => AudioOptions.Instance.Mute.Property;

        protected override void SetEnabled(bool isEnabled)
        {
            AudioOptions.Instance.Mute.Value = isEnabled;
        }

    }

}
