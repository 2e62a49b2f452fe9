/*
 * Binds a UI slider to the virtual mouse cursor speed multiplier option, reading from its reactive
 * property and writing slider changes back to it.
 */
using UniRx;
using VirtualMouseOptions = InputSystemTools.VirtualMouse.VirtualMouseOptions;

namespace InputSystemTools.Views
{
	internal sealed class VirtualMouseCursorSpeedOptionSlider : UITools.ReactiveSlider
	{
		protected override IReadOnlyReactiveProperty<float> ReactiveProperty => VirtualMouseOptions.Instance.CursorSpeedMultiplier.Property;
		
		protected override void SetValue(float value)
		{
			VirtualMouseOptions.Instance.CursorSpeedMultiplier.Value = value;
		}
	}
}
