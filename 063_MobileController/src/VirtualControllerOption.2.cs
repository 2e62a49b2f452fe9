/*
 * Keeps the virtual controller mode in a lazily created shared instance, stored as an IntOption
 * keyed "virtualControllerMode" whose default is None on standalone and VirtualJoystick otherwise.
 */
using Tools;
using UnityEngine;

namespace MobileController
{
    public class VirtualControllerOption
    {
        /// <summary>
        /// These three constants are the integer values that ControllerMode holds.
        /// </summary>
        public const int VirtualJoystick = 0;
        public const int VirtualCross = 1;
        public const int None = 2;
        private static VirtualControllerOption _instance;

        public readonly IntOption ControllerMode;

        /// <summary>
        /// The first read creates the instance, and later reads return that same object.
        /// </summary>
        public static VirtualControllerOption Instance => _instance ?? (_instance = new VirtualControllerOption());

        private static int GetDefaultControllerMode()
        {
            if (Utils.IsStandalone(true))
            {
                return None;
            }
            return VirtualJoystick;
        }

        public VirtualControllerOption()
        {
            ControllerMode = new IntOption("virtualControllerMode", GetDefaultControllerMode());
        }
    }
}
