/*
 * Turns strings where kanji are followed by their reading in square brackets, such as 漢[かん]字[じ],
 * into plain words, plain readings, kanji and reading pairs, or rich-text markup sized and offset
 * for display. ExtractWord and HideFurigana delete the bracket groups with a regex. ExtractReading
 * and SplitIntoReadings walk the string one character at a time and track whether they are inside
 * brackets. FormatAllFurigana counts the kanji just before each bracket to size horizontal
 * offsets. GetJapaneseWord reuses these helpers to carry a base form's annotation onto another
 * form of the word.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Tools;

using System.Text;
using HiraKana;
using TextTools;
using UnityEngine;

namespace Japanese
{
    public static class FuriganaUtils
    {
        /// <summary>
        /// Matches one bracketed reading, brackets included, up to the first closing bracket.
        /// </summary>
        private const string FuriganaRegexp = @"\[[^]]*\]";
        private const float Size = 0.45f;
        private const float VOffset = 1f;
        /// <summary>
        /// Layout shifts: a base for one kanji (used for any count other than two) or for two
        /// kanji, plus DeltaSpace for each reading character after the first.
        /// </summary>
        private const float SpaceForOneKanji = (float) 0.73;
        private const float SpaceForTwoKanji = (float) 1.20;
        private const float DeltaSpace = (float) 0.24; 
        private static readonly KanaTools _kanaTools = new KanaTools();

        
        public static string GetReading(string word, string furigana)
        {
            // Null or empty furigana falls back to the word itself.
            if (string.IsNullOrEmpty(furigana)) return word;
            return ExtractReading(furigana);
        }

        public static string ExtractWord(string furigana)
        {
            if (furigana == null) return null;
            return Regex.Replace(furigana, @"\[[^\]]*\]", "");
        }

        public static string ExtractReading(string wordWithFurigana)
        {
            var result = new StringBuilder();
            var res = "";
            var insideBrackets = false;
            // If any katakana appears anywhere in the string, bracket readings are converted to
            // katakana too.
            var isKatakana = wordWithFurigana.Any(c => c.IsKatakana());
            foreach (var c in wordWithFurigana)
            {
                if (c == '[')
                {
                    insideBrackets = true;
                    continue;
                }

                if (c == ']')
                {
                    insideBrackets = false;
                    // A reading is buffered until its closing bracket, so the contents of an
                    // unclosed bracket are lost.
                    result.Append(res);
                    res = "";
                    continue;
                }

                if (insideBrackets)
                {
                    res += isKatakana ? _kanaTools.ToKatakana(c.ToString()) : c.ToString();
                }
                else if(c.IsKana() || c=='/')
                {
                    result.Append(c);
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// The first item is the text before a bracket and the second is that bracket's contents. A
        /// kana run without brackets pairs with itself, and each '/' is its own pair. Example:
        /// 漢[かん]字[じ]です gives (漢,かん), (字,じ), (です,です).
        /// </summary>
        public static List<(string kanji, string reading)> SplitIntoReadings(this string furiganaStr)
        {
            var readings = new List<(string kanji, string reading)>();
            furiganaStr = furiganaStr.Replace(" ", "");

            var nowReading = "";
            var kanji = "";
            var insideBrackets = false;
            var bufferIsKanji = false;
            
            foreach (var charakter in furiganaStr)
            {
                // Out of brackets furigana 
                if (bufferIsKanji && !charakter.IsKana())
                {
                    bufferIsKanji = false;
                    readings.Add((nowReading,nowReading));
                    nowReading = "";
                    kanji = "";
                }
                
                if (charakter == '[')
                {
                    insideBrackets = true;
                }
                else if (charakter == ']')
                {
                    insideBrackets = false;
                    readings.Add((nowReading,kanji));
                    nowReading = "";
                    kanji = "";
                }
                else if (insideBrackets)
                {
                    kanji+=charakter;
                }
                else if (charakter.IsKana())
                {
                    nowReading+=charakter;
                    bufferIsKanji = true;
                }
                else if(charakter == '/')
                {
                    readings.Add((charakter.ToString(),charakter.ToString()));
                    bufferIsKanji = false;
                    nowReading = "";
                }
                else
                {
                    // Other characters outside brackets, such as kanji, collect as the text that
                    // the next bracket annotates.
                    nowReading += charakter;
                }
            }

            // Flushes a trailing kana run; leftover non-kana text with no bracket after it is not
            // added.
            if (bufferIsKanji && !string.IsNullOrEmpty(nowReading))
            {
                readings.Add((nowReading,nowReading));
            }
            return readings;
        }

        public static string FormatAllFurigana(this string str, bool show = true)
        {
            if (!show) return HideFurigana(str);
            
            var formatedString = str;
            var lastIndex = 0;

            // Match indices refer to the original str while replacements build formatedString, so
            // kanji are counted on unformatted text.
            var matches = Regex.Matches(str, FuriganaRegexp);
            foreach (Match m in matches)
            {
                var nKanji = GetNKanjiBetween(lastIndex, m.Index, str);
                formatedString = FormatFurigana(formatedString, m, nKanji);
                lastIndex = m.Index;
            }

            return formatedString;
        }

        private static int GetNKanjiBetween(int lastIndex, int matchIndex, string originalString)
        {
            if (matchIndex == 0) return 0;

            var foundKanji = 0;
            // Walks left from the character before the bracket and stops at kana, non-Japanese
            // characters, Japanese punctuation, brackets, spaces, '/' or lastIndex. For お漢字[かんじ]
            // the count is 2.
            for (var i = matchIndex - 1; i >= lastIndex; i--)
            {
                var c = originalString[i];

                if (c.IsHiragana() || c.IsKatakana() || c.IsNotJapaneseCharacter() || c.ToString().IsJapanesePunctuation() || c == '[' || c == ']' || c == ' '
                    ||c=='/')
                {
                    break;
                }

                foundKanji++;
            }

            return foundKanji;
        }

        public static string HideFurigana(this string str)
        {
            // Also removes every space, not only the ones around brackets.
            return Regex.Replace(str, FuriganaRegexp, "").Replace(" ", "");
        }

        public static string HideFormattedFurigana(string str)
        {
            // Lazily removes each span from one <space=...> tag to the next, tags included.
            var pattern = "<space=[^>]+>.*?<space=[^>]+>";

            var result = Regex.Replace(str, pattern, "");
            
            return result;
        }

        private static string FormatFurigana(string str, Match furiganaMatch, int nKanji)
        {
            // Example: [かん] over one kanji gives before = -(0.73 + 1×0.24) = -0.97 and after = 1 -
            // 0.97 = 0.03. [かんじ] over two kanji gives -1.68 and 0.32.
            var before = -GetBeforeSpace(furiganaMatch.Length-2, nKanji);
            var after = GetAfterSpace(before, nKanji);
            var formattedFurigana = furiganaMatch.Value.Replace(new[] {("[", ""), ("]", ""), (" ", "")}).Size(Size).VOffset(1 )
                .Space(before, true).Space(after, false);

            // string.Replace substitutes every occurrence of this exact bracket text.
            return str.Replace(furiganaMatch.Value, formattedFurigana);
        }

        private static float GetBeforeSpace(int furiganaLength,int nKanji)
        {
            var one = SpaceForOneKanji;
            if (nKanji == 2)
            {
                one = SpaceForTwoKanji;
            }
            
            return one + (furiganaLength - 1) * DeltaSpace;
        }

        private static float GetAfterSpace(float beforeSpace, int nKanji)
        {
            return nKanji + beforeSpace;
        }

        public static JapaneseWord GetJapaneseWord(string word, string baseFurigana, string infinitive, bool isFuriganaException = false)
        {
            if (isFuriganaException)
            {
                var newFurigana = HideFurigana(baseFurigana);
                if (newFurigana == word) return new JapaneseWord(newFurigana, baseFurigana);
                return new JapaneseWord(HideFurigana(word), word);
            }

            if (string.IsNullOrEmpty(baseFurigana) || infinitive == baseFurigana) return new JapaneseWord(word, word);

            // Keeps baseFurigana up to its last ']', which drops any trailing kana. With no ']'
            // the index is -1 + 1 = 0, so inf is empty and the word comes back unchanged.
            var inf = baseFurigana.Substring(0, baseFurigana.LastIndexOf(']')+1);
            var toReplace = HideFurigana(inf);
            // Example: base 食[た]べる with word 食べた gives inf 食[た], toReplace 食, and 食[た]べた.
            return new JapaneseWord(word, string.IsNullOrEmpty(toReplace) ? word : word.Replace(toReplace, inf));
        }
    }
}
