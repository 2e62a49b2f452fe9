/*
 * Binds a UI slider to the virtual mouse cursor scale option, reading from its reactive property
 * and writing slider changes back to it.
 */
using UniRx;
using VirtualMouseOptions = InputSystemTools.VirtualMouse.VirtualMouseOptions;

namespace InputSystemTools.Views
{
	internal sealed class VirtualMouseCursorSizeOptionSlider : UITools.ReactiveSlider
	{
		protected override IReadOnlyReactiveProperty<float> ReactiveProperty => VirtualMouseOptions.Instance.CursorScaleSize.Property;
		
		protected override void SetValue(float value)
		{
			VirtualMouseOptions.Instance.CursorScaleSize.Value = value;
		}
	}
}
