using System.Collections.Generic;
using System.Linq;
using System.Text;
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
        /// The CJK ideographs, and the repeat mark 々.
        /// </summary>
        public static bool IsKanji(this char c) => (c >= '\u4e00' && c <= '\u9fff') || c == '々';

        public static bool IsFullKatakana(this string str) => !string.IsNullOrEmpty(str) && str.All(c => c.IsKatakana());

        /// <summary>
        /// Each katakana becomes its hiragana; every other character is kept.
        /// </summary>
        public static string ConvertKatakanaToHiragana(this string str) =>
            new string(str.Select(c => JapaneseConstants.KatakanaToHiraganaDict.TryGetValue(c, out var h) ? h : c).ToArray());

        /// <summary>
        /// Each kana once, in order of first appearance.
        /// </summary>
        public static List<string> GetUniqueKanaInsideString(this string str) =>
            str.Where(c => c.IsKana()).Distinct().Select(c => c.ToString()).ToList();

        public static IEnumerable<char> GetUniqueKanjiInsideString(this string str) => str.Where(c => c.IsKanji()).Distinct();

        public static string WithJapaneseBrakets(this string str) => "「" + str + "」";

        /// <summary>
        /// The romaji of a kana text from the romaji tables: a small っ doubles the consonant that
        /// follows, a long-vowel mark repeats the vowel before it, and what is not kana is kept.
        /// </summary>
        public static string GetRomanji(this string str)
        {
            var result = new StringBuilder();
            var doubleNext = false;
            foreach (var character in str.GetJapaneseCharacters())
            {
                var value = character.Value;
                if (value == "っ" || value == "ッ")
                {
                    doubleNext = true;
                    continue;
                }

                if (value == "ー" && result.Length > 0)
                {
                    result.Append(result[result.Length - 1]);
                    continue;
                }

                var romanji = character is Kana kana ? kana.GetRomanji() ?? value : value;
                if (doubleNext && romanji.Length > 0) result.Append(romanji[0]);
                doubleNext = false;
                result.Append(romanji);
            }

            return result.ToString();
        }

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
