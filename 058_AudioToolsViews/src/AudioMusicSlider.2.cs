/*
 * Ties a slider to the music volume in the shared AudioOptions.Instance, both showing the setting
 * and changing it.
 */
using UITools;
using UniRx;

namespace AudioTools.Views
{
    public class AudioMusicSlider : ReactiveSlider
    {
        protected override IReadOnlyReactiveProperty<float> ReactiveProperty
        {
            get
            {
                return AudioOptions.Instance.MusicVolume.Property;
            }
        }

        protected override void SetValue(float value)
        {
            // The slider value is stored as the music volume with no clamping or conversion here.
            AudioOptions.Instance.MusicVolume.Value = value;
        }
    }
}
