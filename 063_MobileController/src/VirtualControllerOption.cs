/*
 * Lazily created shared holder for the persisted controller-mode setting, whose values are the
 * three int constants. The default is None on standalone builds and VirtualJoystick elsewhere.
 */
using Tools;

namespace MobileController
{
    public class VirtualControllerOption
    {
        public const int VirtualJoystick = 0;
        public const int VirtualCross = 1;
        public const int None = 2;

        private static VirtualControllerOption _instance;

        public readonly IntOption ControllerMode;

        /// <summary>
        /// Created on first access; the public constructor still allows separate instances.
        /// </summary>
        public static VirtualControllerOption Instance { get { return _instance ?? (_instance = new VirtualControllerOption()); } }

        private static int GetDefaultControllerMode()
        {
            if (Utils.IsStandalone(true))
                return None;

            return VirtualJoystick;
        }

        public VirtualControllerOption()
        {
            // Stored under the key "virtualControllerMode" with the platform-based default.
            ControllerMode = new IntOption("virtualControllerMode", GetDefaultControllerMode(), true);
        }
    }
}
