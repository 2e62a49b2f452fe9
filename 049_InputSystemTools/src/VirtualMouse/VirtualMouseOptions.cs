/*
 * Lazily created single instance holding three named float options for the virtual mouse; cursor
 * speed defaults to 2 when Utils.IsSwitch() is true, otherwise 1.
 */
using Tools;
using UnityEngine;

namespace InputSystemTools.VirtualMouse
{
    public class VirtualMouseOptions
    {
        private static VirtualMouseOptions _instance;
        public static VirtualMouseOptions Instance => _instance ??= new VirtualMouseOptions();

        public readonly FloatOption CursorSpeedMultiplier = new("virtualMouseSpeedFactor", Utils.IsSwitch() ? 2f : 1f);

        public readonly FloatOption ScrollSpeedMultiplier = new("virtualMouseScrollSpeedFactor", 0.8f);

        public readonly FloatOption CursorScaleSize = new("cursorScaleSize", 1, true);
    }
}
