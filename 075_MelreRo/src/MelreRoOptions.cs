/*
 * Lazily created process-wide holder of three on/off settings (zen mode, music mute and
 * double-click garbage), each a BoolOption stored under its own key.
 */
using Tools;

namespace MelreRo
{
    public class MelreRoOptions
    {
        private static MelreRoOptions _instance;
        public static MelreRoOptions Instance => _instance ??= new MelreRoOptions();

        public readonly BoolOption ZenMode = new BoolOption("melreRoZenMode", false, false);
        public readonly BoolOption MuteMusic = new BoolOption("muteMelreRoMusic", false, false);
        public readonly BoolOption DoubleClickGarbage = new BoolOption("melreRoDoubleClickGarbage", false, false);
    }
}
