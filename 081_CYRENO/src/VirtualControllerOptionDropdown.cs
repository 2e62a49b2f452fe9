/*
 * Binds a dropdown to the virtual controller mode option, writing the selected index straight back
 * as the mode value.
 */
using MobileController;
using TextTools;
using Tools;
using UnityEngine;

internal sealed class VirtualControllerOptionDropdown
	: ReactiveTMPDropdown
{
	protected override UniRx.IReadOnlyReactiveProperty<int> ReactiveProperty
		=> VirtualControllerOption.Instance.ControllerMode.Property;

	protected override void SetValue(int value)
	{
		VirtualControllerOption.Instance.ControllerMode.Value = value;
	}

	protected override string[] GetOptions() => null;
}
