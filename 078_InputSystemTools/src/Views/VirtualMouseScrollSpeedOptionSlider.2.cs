/*
 * Binds an options slider to the virtual mouse scroll speed multiplier, reading from its reactive
 * property and writing slider changes straight back.
 */
using UIFlow;
using UITools;
using UniRx;
using InputSystemTools.VirtualMouse;

namespace InputSystemTools.Views
{
    internal sealed class VirtualMouseScrollSpeedOptionSlider : ReactiveSlider
    {
        protected override IReadOnlyReactiveProperty<float> ReactiveProperty =>
        VirtualMouseOptions.Instance.ScrollSpeedMultiplier.Property;

        protected override void SetValue(float value)
        {
            VirtualMouseOptions.Instance.ScrollSpeedMultiplier.Value = value;
        }
    }
}
