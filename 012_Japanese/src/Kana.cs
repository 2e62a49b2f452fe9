using System.Linq;

namespace Japanese
{
    /// <summary>
    /// One kana or a digraph such as "きゃ"; its romaji comes from the JapaneseConstants tables.
    /// </summary>
    public class Kana : JapaneseCharacter
    {
        public Kana(string value) : base(value)
        {
        }

        public static Kana FromString(string value) => new Kana(value);

        public static Kana FromString(char value) => new Kana(value.ToString());

        public bool IsHiragana => !IsEmpty() && Value[0].IsHiragana();

        /// <summary>
        /// A digraph such as "きゃ", written with two kana.
        /// </summary>
        public bool IsComposedKana => Value != null && Value.Length > 1;

        public bool HasFirstDakuten => !IsEmpty() && JapaneseConstants.FirstDakutenDictionary.ContainsKey(Value[0]);

        public bool HasSecondDakuten => !IsEmpty() && JapaneseConstants.SecondDakutenDictionary.ContainsKey(Value[0]);

        /// <summary>
        /// The strokes of each kana it is written with.
        /// </summary>
        public int GetStrokes()
        {
            var strokes = JapaneseConstants.KanaStrokeDict(IsHiragana);
            return IsEmpty() ? 0 : Value.Sum(c => strokes.TryGetValue(c.ToString(), out var n) ? n : 0);
        }

        /// <summary>
        /// Null when the kana is not in the romaji table of its script.
        /// </summary>
        public string GetRomanji()
        {
            if (IsEmpty()) return null;
            return JapaneseConstants.RomanjiDict(IsHiragana).TryGetValue(Value, out var romanji) ? romanji : null;
        }

        /// <summary>
        /// The other accepted spelling of the romaji ("si" for し); null when it has none.
        /// </summary>
        public string GetSecondaryRomanji()
        {
            var romanji = GetRomanji();
            return romanji != null && JapaneseConstants.AlternativeRomanjiDictionary.TryGetValue(romanji, out var secondary) ? secondary : null;
        }

        /// <summary>
        /// The romaji shown under the kana; empty when it has none.
        /// </summary>
        public string GetRomanjiText()
        {
            return GetRomanji() ?? "";
        }
    }
}
