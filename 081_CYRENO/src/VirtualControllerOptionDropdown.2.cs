/*
 * Binds a dropdown to the virtual controller mode option, reading its reactive int and writing the
 * selected index back; GetOptions supplies no labels.
 */
using TextTools;
using Tools;
using UnityEngine;
using UnityEngine.InputSystem;
using UniRx;

internal sealed class VirtualControllerOptionDropdown : ReactiveTMPDropdown
{
    protected override IReadOnlyReactiveProperty<int> ReactiveProperty => MobileController.VirtualControllerOption.Instance.ControllerMode.Property;

    protected override void SetValue(int value) => MobileController.VirtualControllerOption.Instance.ControllerMode.Value = value;

    protected override string[] GetOptions() => null;
}
