/*
 * Ties a slider to the voice volume in the shared AudioOptions.Instance, both showing the setting
 * and changing it.
 */
using UITools;
using UniRx;

namespace AudioTools.Views
{
    internal sealed class AudioVoiceSlider : ReactiveSlider
    {
        protected override IReadOnlyReactiveProperty<float> ReactiveProperty
        {
            get
            {
                return AudioOptions.Instance.VoiceVolume.Property;
            }
        }

        protected override void SetValue(float value)
        {
            // The slider value is stored as the voice volume with no clamping or conversion here.
            AudioOptions.Instance.VoiceVolume.Value = value;
        }
    }
}
