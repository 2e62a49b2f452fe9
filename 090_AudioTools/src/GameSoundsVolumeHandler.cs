/*
 * Mixer volume handler fed by the sound volume option.
 */
using Tools;
using UniRx;

namespace AudioTools
{
    public class GameSoundsVolumeHandler : AudioGroupMixerVolumeHandler
    {
        protected override IReadOnlyReactiveProperty<float> VolumeOptionProperty =>
            AudioOptions.Instance.SoundVolume.Property;
    }
}
