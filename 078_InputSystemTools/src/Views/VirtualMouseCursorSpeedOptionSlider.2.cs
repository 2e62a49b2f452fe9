/*
 * Binds an options slider to the virtual mouse cursor speed multiplier, reading from its reactive
 * property and writing slider changes straight back.
 */
using UIFlow;
using UITools;
using UniRx;
using InputSystemTools.VirtualMouse;

namespace InputSystemTools.Views
{
    internal sealed class VirtualMouseCursorSpeedOptionSlider : ReactiveSlider
    {
        protected override IReadOnlyReactiveProperty<float> ReactiveProperty =>
        VirtualMouseOptions.Instance.CursorSpeedMultiplier.Property;

        protected override void SetValue(float value)
        {
            VirtualMouseOptions.Instance.CursorSpeedMultiplier.Value = value;
        }
    }
}
