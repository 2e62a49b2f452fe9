/*
 * Keeps one shared set of virtual mouse tuning values: cursor speed, scroll speed and cursor
 * scale, each a FloatOption with a key and a default.
 */
namespace InputSystemTools.VirtualMouse
{
    public class VirtualMouseOptions
    {
        private static VirtualMouseOptions _instance;
        /// <summary>
        /// Created on the first read of Instance; every later read returns that same object.
        /// </summary>
        public static VirtualMouseOptions Instance => _instance ?? (_instance = new VirtualMouseOptions());

        public readonly Tools.FloatOption CursorSpeedMultiplier = new Tools.FloatOption("virtualMouseSpeedFactor", 1f, false);
        public readonly Tools.FloatOption ScrollSpeedMultiplier = new Tools.FloatOption("virtualMouseScrollSpeedFactor", 0.8f, false);
        public readonly Tools.FloatOption CursorScaleSize = new Tools.FloatOption("cursorScaleSize", 1, true);
    }
}
