/*
 * Ties a slider to the shared voice volume: it reads AudioOptions.Instance.VoiceVolume.Property,
 * and SetValue writes the given value back to it.
 */
using UniRx;
using UITools;
using AudioTools;

namespace AudioTools.Views
{

    internal sealed class AudioVoiceSlider : ReactiveSlider
    {
        protected override IReadOnlyReactiveProperty<float> ReactiveProperty { get => AudioOptions.Instance.VoiceVolume.Property; }

        protected override void SetValue(float value)
        {
            AudioOptions.Instance.VoiceVolume.Value = value;
        }

    }

}
