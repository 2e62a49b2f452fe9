/*
 * Binds an options slider to the virtual mouse cursor scale setting, reading from its reactive
 * property and writing slider changes straight back.
 */
using UIFlow;
using UITools;
using UniRx;
using InputSystemTools.VirtualMouse;

namespace InputSystemTools.Views
{
    internal sealed class VirtualMouseCursorSizeOptionSlider : ReactiveSlider
    {
        protected override IReadOnlyReactiveProperty<float> ReactiveProperty =>
        VirtualMouseOptions.Instance.CursorScaleSize.Property;

        protected override void SetValue(float value)
        {
            VirtualMouseOptions.Instance.CursorScaleSize.Value = value;
        }
    }
}
