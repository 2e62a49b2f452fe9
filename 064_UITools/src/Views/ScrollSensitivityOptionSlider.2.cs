/*
 * Binds a slider to the global scroll sensitivity option: the slider shows the reactive value and
 * writes the user's changes back to it.
 */
#nullable enable
using UniRx;
using Tools;

namespace UITools.Views
{
    internal sealed class ScrollSensitivityOptionSlider : ReactiveSlider
    {
        protected override IReadOnlyReactiveProperty<float> ReactiveProperty => UIOptions.Instance.ScrollSensitivity.Property;

        protected override void SetValue(float value) { UIOptions.Instance.ScrollSensitivity.Value = value; }
    }
}
