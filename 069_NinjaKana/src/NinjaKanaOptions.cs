/*
 * Lazily created holder of the NinjaKana settings, each stored as a keyed option with a default:
 * kana selection mode, kana type, digrams, zen mode, music mute and a custom kana list. The custom
 * list is private and persisted as one comma-joined string, so it is read and written only through
 * SetCustomKana and GetCustomKana.
 */
using Tools;

namespace NinjaKana
{
    public class NinjaKanaOptions
    {
        private static NinjaKanaOptions _instance;
        public static NinjaKanaOptions Instance => _instance ??= new NinjaKanaOptions();

        public readonly StringOption KanaSelectionOption = new StringOption("ninjaKanaSelection", KanaSelection.OnlyUnlocked, false);
        public readonly StringOption KanaTypeOption = new StringOption("ninjaKanaKanaType", KanaType.All, false);
        public readonly BoolOption IncludeDigramsOption = new BoolOption("ninjaKanaIncludeComposedKana", true, false);
        private readonly StringOption CustomKanaOptions = new StringOption("ninjaKanaCustomKana", "", false);
        public readonly BoolOption ZenMode = new BoolOption("ninjaKanaZenMode2", false, false);
        public readonly BoolOption MuteMusic = new BoolOption("muteNinjaKanaMusic", false, false);

        /// <summary>
        /// Allowed values of KanaSelectionOption; the score computer compares against Custom.
        /// </summary>
        public struct KanaSelection
        {
            public const string All = "all";
            public const string OnlyUnlocked = "onlyUnlocked";
            public const string Custom = "custom";
        }

        /// <summary>
        /// Allowed values of KanaTypeOption.
        /// </summary>
        public struct KanaType
        {
            public const string All = "all";
            public const string Hiragana = "Hiragana";
            public const string Katakana = "Katakana";
        }

        public void SetCustomKana(string[] customKana)
        {
            // Null or empty arrays are stored as the empty string; {"a", "ka"} is stored as
            // "a,ka".
            CustomKanaOptions.Value = customKana.IsNullOrEmpty() ? "" : string.Join(",", customKana);
        }

        public string[] GetCustomKana()
        {
            var kanaString = CustomKanaOptions.Value;
            // Returning an empty array here avoids Split yielding one empty entry.
            if (string.IsNullOrEmpty(kanaString))
            {
                return new string[0];
            }
            return kanaString.Split(",");
        }
    }
}
