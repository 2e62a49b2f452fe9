/*
 * One lazily created shared instance holds the Japanese settings, such as whether flick keyboard
 * multi-tapping is allowed.
 */
using Tools;

namespace Japanese
{
    public class JapaneseOptions
    {
        private static JapaneseOptions _instance;
        public static JapaneseOptions Instance => _instance ??= new JapaneseOptions();

        public readonly BoolOption AllowFlickKeyboardMultiTaping = new BoolOption("allowFlickKeyboardMultiTaping", false);
    }
}
