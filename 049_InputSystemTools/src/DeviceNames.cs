/*
 * Classifies input device or layout names. IsTouchOrMouse matches the pointer constants exactly,
 * and IsGamepad first rules out known non-gamepad names, then searches the lowercased name for
 * gamepad-like fragments.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools
{
    public static class DeviceNames
    {
        public const string Mouse = "Mouse";
        public const string Pen = "Pen";
        public const string Touchscreen = "Touchscreen";
        public const string Keyboard = "Keyboard";
        public const string Gamepad = "Gamepad";
        public const string Joystick = "Joystick";

        public static bool IsTouchOrMouse(string deviceName)
        {
            // Exact, case-sensitive comparison, so a lowercase "mouse" returns false.
            return deviceName == Mouse || deviceName == Pen || deviceName == Touchscreen;
        }

        public static bool IsGamepad(string deviceLayoutName)
        {
            // Null or empty names are never treated as gamepads.
            if (string.IsNullOrEmpty(deviceLayoutName))
            {
                return false;
            }

            // These exact names return false before any substring test could match them.
            if (deviceLayoutName == Keyboard || IsTouchOrMouse(deviceLayoutName) || deviceLayoutName == Joystick)
            {
                return false;
            }

            if (deviceLayoutName == Gamepad)
            {
                return true;
            }

            // Lowercased only for the fragment search; e.g. "MyControllerHID" becomes
            // "mycontrollerhid", contains "controller" and returns true.
            deviceLayoutName = deviceLayoutName.ToLower();
            if (deviceLayoutName.Contains("xbox") 
                || deviceLayoutName.Contains("xinput") 
                || deviceLayoutName.Contains("gamepad") 
                || deviceLayoutName.Contains("controller") 
                || deviceLayoutName.Contains("dual") 
                || deviceLayoutName.Contains("switch")) return true;
            
            return false;
        }
    }
}
