/*
 * Exposes the shared UI scroll sensitivity option to the slider base and writes values passed to
 * SetValue back into that option.
 */
using UniRx;
using Tools;

// ReSharper disable once CheckNamespace
namespace UITools.Views
{
    internal sealed class ScrollSensitivityOptionSlider: ReactiveSlider 
    {
        protected override IReadOnlyReactiveProperty<float> ReactiveProperty => 
            UIOptions.Instance.ScrollSensitivity.Property;

        protected override void SetValue(float value) => 
            UIOptions.Instance.ScrollSensitivity.Value = value;
    }
}
