/*
 * Classifies input devices by name. IsTouchOrMouse matches three exact pointer names. IsGamepad
 * rejects keyboard, pointer and joystick names, then accepts the exact gamepad name or a known
 * brand substring. Matching is exact and case-sensitive until that fallback.
 */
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

        /// <summary>
        /// Exact, case-sensitive match, so a name such as "mouse" returns false.
        /// </summary>
        public static bool IsTouchOrMouse(string deviceName)
        {
            return deviceName == Mouse || deviceName == Pen || deviceName == Touchscreen;
        }

        public static bool IsGamepad(string deviceLayoutName)
        {
            // Known non-gamepad names return early and skip the lowercase conversion and substring
            // tests below.
            if (deviceLayoutName == Keyboard || IsTouchOrMouse(deviceLayoutName) || deviceLayoutName == Joystick)
            {
                return false;
            }

            if (deviceLayoutName == Gamepad)
            {
                return true;
            }

            // Falls back to a case-insensitive substring test. For example,
            // "XInputControllerWindows" matches "xinput", while "DualShock4GamepadHID" matches
            // "dual". A null name throws here.
            deviceLayoutName = deviceLayoutName.ToLower();
            if (deviceLayoutName.Contains("xbox") ||
                deviceLayoutName.Contains("xinput") ||
                deviceLayoutName.Contains("gamepad") ||
                deviceLayoutName.Contains("dual") ||
                deviceLayoutName.Contains("switch"))
            {
                return true;
            }

            return false;
        }
    }
}
