/*
 * Mixer volume handler fed by the voice volume option.
 */
using Tools;
using UniRx;

namespace AudioTools
{
    public class GameVoiceVolumeHandler : AudioGroupMixerVolumeHandler
    {
        protected override IReadOnlyReactiveProperty<float> VolumeOptionProperty =>
            AudioOptions.Instance.VoiceVolume.Property;
    }
}
