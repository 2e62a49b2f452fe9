/*
 * Ties a slider to the sound volume in the shared AudioOptions.Instance, both showing the setting
 * and changing it.
 */
using UITools;
using UniRx;

namespace AudioTools.Views
{
    public class AudioSoundSlider : ReactiveSlider
    {
        protected override IReadOnlyReactiveProperty<float> ReactiveProperty
        {
            get
            {
                // Display reads the same SoundVolume setting that SetValue writes.
                return AudioOptions.Instance.SoundVolume.Property;
            }
        }

        protected override void SetValue(float value)
        {
            AudioOptions.Instance.SoundVolume.Value = value;
        }
    }
}
