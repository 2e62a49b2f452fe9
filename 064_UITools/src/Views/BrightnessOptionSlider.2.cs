/*
 * Binds a slider to the global brightness option: the slider shows the reactive value and writes
 * the user's changes back to it.
 */
#nullable enable
using UniRx;
using Tools;

namespace UITools.Views
{
    internal sealed class BrightnessOptionSlider : ReactiveSlider
    {
        protected override IReadOnlyReactiveProperty<float> ReactiveProperty => DisplayOptions.Instance.Brightness.Property;

        protected override void SetValue(float value) { DisplayOptions.Instance.Brightness.Value = value; }
    }
}
