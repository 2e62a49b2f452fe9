/*
 * Device checks: IsGamepad is a plain type test, while IsVirtualMouse requires a non-native Mouse
 * whose display name is exactly "VirtualMouse".
 */
using UnityEngine.InputSystem;

namespace InputSystemTools
{
    public static class InputDeviceExtensions
    {
        public static bool IsGamepad(this InputDevice device)
        {
            return device is Gamepad;
        }

        public static bool IsVirtualMouse(this InputDevice device)
        {
            return device is Mouse && !device.native && device.displayName == "VirtualMouse";
        }
    }
}
