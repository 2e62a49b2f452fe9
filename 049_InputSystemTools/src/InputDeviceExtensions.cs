/*
 * Device checks by type, unlike the name-based checks in DeviceNames.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;

namespace InputSystemTools
{
    public static class InputDeviceExtensions
    {
        public static bool IsGamepad(this InputDevice device)
        {
            return device is Gamepad;
        }
        

        /// <summary>
        /// A mouse counts as virtual when it has no native backing or its name or display name is
        /// "VirtualMouse".
        /// </summary>
        public static bool IsVirtualMouse(this InputDevice device)
        {
            return device is Mouse && (!device.native || device.name == "VirtualMouse" ||
                                       device.displayName == "VirtualMouse");
        }
    }
}
