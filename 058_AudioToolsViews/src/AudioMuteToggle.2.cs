/*
 * Ties a toggle to the shared mute setting in AudioOptions.Instance, both showing the setting and
 * changing it.
 */
using UITools;
using UniRx;

namespace AudioTools.Views
{
    public class AudioMuteToggle : ReactiveToggle
    {
        public override IReadOnlyReactiveProperty<bool> EnableProperty
        {
            get
            {
                return AudioOptions.Instance.Mute.Property;
            }
        }

        protected override void SetEnabled(bool isEnabled)
        {
            // A checked toggle means muted, because isEnabled is stored directly as Mute.
            AudioOptions.Instance.Mute.Value = isEnabled;
        }
    }
}
