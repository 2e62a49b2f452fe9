/*
 * Ties a slider to the shared music volume: it reads AudioOptions.Instance.MusicVolume.Property,
 * and SetValue writes the given value back to it.
 */
using UniRx;
using UITools;
using AudioTools;

namespace AudioTools.Views
{

    public class AudioMusicSlider : ReactiveSlider
    {
        protected override IReadOnlyReactiveProperty<float> ReactiveProperty { get => AudioOptions.Instance.MusicVolume.Property; }

        protected override void SetValue(float value)
        {
            AudioOptions.Instance.MusicVolume.Value = value;
        }

    }

}
