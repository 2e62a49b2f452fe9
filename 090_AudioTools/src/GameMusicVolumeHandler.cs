/*
 * Mixer volume handler fed by the music volume option.
 */
using Tools;
using UniRx;

namespace AudioTools
{
    public class GameMusicVolumeHandler : AudioGroupMixerVolumeHandler
    {
        protected override IReadOnlyReactiveProperty<float> VolumeOptionProperty =>
            AudioOptions.Instance.MusicVolume.Property;
    }
}
