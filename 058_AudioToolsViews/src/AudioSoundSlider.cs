/*
 * Ties a slider to the shared sound volume: it reads AudioOptions.Instance.SoundVolume.Property,
 * and SetValue writes the given value back to it.
 */
using UniRx;
using UITools;
using AudioTools;

namespace AudioTools.Views
{

    public class AudioSoundSlider : ReactiveSlider
    {
        protected override IReadOnlyReactiveProperty<float> ReactiveProperty { get => AudioOptions.Instance.SoundVolume.Property; }

        protected override void SetValue(float value)
        {
            AudioOptions.Instance.SoundVolume.Value = value;
        }

    }

}
