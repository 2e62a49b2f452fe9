/*
 * Supplies the shared brightness option's reactive property to the slider base, and SetValue
 * writes any value it receives back into that same option.
 */
using UniRx;
using Tools;

// ReSharper disable once CheckNamespace
namespace UITools.Views
{
    internal sealed class BrightnessOptionSlider : ReactiveSlider 
    {
        protected override IReadOnlyReactiveProperty<float> ReactiveProperty => 
            DisplayOptions.Instance.Brightness.Property;
        
        protected override void SetValue(float value)
        {
            DisplayOptions.Instance.Brightness.Value = value;
        }
    }
}
