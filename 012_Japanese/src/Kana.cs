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

        public bool IsHiragana => !IsEmpty() && Value[0].IsHiragana();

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
