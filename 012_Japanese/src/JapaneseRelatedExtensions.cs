using System.Collections.Generic;
using HiraKana;

namespace Japanese
{
    public static class JapaneseRelatedExtensions
    {
        private static readonly KanaTools KanaTools = new KanaTools();

        public static bool IsKana(this string str) => KanaTools.IsKana(str);

        public static string ToHiragana(this string str) => KanaTools.ToHiragana(str);

        public static string ToKatakana(this string str) => KanaTools.ToKatakana(str);

        public static bool IsHiragana(this char c) => JapaneseConstants.HiranaganaList.Contains(c);

        public static bool IsKatakana(this char c) => JapaneseConstants.KatakanaList.Contains(c);

        public static bool IsKana(this char c) => c.IsHiragana() || c.IsKatakana();

        public static bool IsSmallKana(this char c) => JapaneseConstants.SmallHiraganaList.Contains(c) || JapaneseConstants.SmallKatakanaList.Contains(c);

        public static bool IsNotJapaneseCharacter(this char c) => JapaneseConstants.NotJapaneseCharacters.Contains(c);

        public static bool IsJapanesePunctuation(this string str) => JapaneseConstants.Punctuation.Contains(str);

        /// <summary>
        /// Kana become Kana, a kana followed by a small kana that forms a digraph of the romaji table
        /// ("きゃ") becomes one Kana, and every other character becomes a Kanji.
        /// </summary>
        public static List<JapaneseCharacter> GetJapaneseCharacters(this string str)
        {
            var characters = new List<JapaneseCharacter>();
            for (var i = 0; i < str.Length; i++)
            {
                var c = str[i];
                if (!c.IsKana())
                {
                    characters.Add(new Kanji(c));
                    continue;
                }

                var kana = c.ToString();
                if (i + 1 < str.Length && str[i + 1].IsSmallKana())
                {
                    var digraph = kana + str[i + 1];
                    if (JapaneseConstants.RomanjiDict(c.IsHiragana()).ContainsKey(digraph))
                    {
                        kana = digraph;
                        i++;
                    }
                }

                characters.Add(new Kana(kana));
            }

            return characters;
        }
    }
}
