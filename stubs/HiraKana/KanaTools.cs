// Stand-in for the HiraKana library's KanaTools (kana conversion): romaji to hiragana or katakana, hiragana to katakana
// and back, and the kana test, the calls the built files make.
using System.Collections.Generic;

namespace HiraKana
{
	public class KanaTools
	{
		private const char FirstHiragana = 'ぁ';
		private const char LastHiragana = 'ゖ';
		private const char FirstKatakana = 'ァ';
		private const char LastKatakana = 'ヺ';
		private const char LongVowelMark = 'ー';
		private const int HiraganaToKatakanaOffset = 'ァ' - 'ぁ';
		private const int LongestRomaji = 4;

		private static readonly Dictionary<string, string> RomajiToHiragana = BuildRomajiTable();

		/// <summary>
		/// True when the text is not empty and every character is a hiragana, a katakana or the long vowel mark.
		/// </summary>
		public bool IsKana(string input)
		{
			if (string.IsNullOrEmpty(input))
				return false;
			foreach (char c in input)
			{
				if (!IsHiragana(c) && !IsKatakana(c) && c != LongVowelMark)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Romaji becomes hiragana and katakana becomes hiragana; every other character is kept.
		/// A last "n" that could still start "na", "nya"... is kept as typed, as a typing field needs.
		/// </summary>
		public string ToHiragana(string input)
		{
			if (string.IsNullOrEmpty(input))
				return input;
			char[] chars = RomajiToKana(input).ToCharArray();
			for (int i = 0; i < chars.Length; i++)
			{
				if (chars[i] >= FirstKatakana && chars[i] <= (char)(LastHiragana + HiraganaToKatakanaOffset))
					chars[i] = (char)(chars[i] - HiraganaToKatakanaOffset);
			}
			return new string(chars);
		}

		/// <summary>
		/// Romaji becomes katakana and each hiragana becomes the katakana of the same sound; every other character is kept.
		/// </summary>
		public string ToKatakana(string input)
		{
			if (string.IsNullOrEmpty(input))
				return input;
			char[] chars = RomajiToKana(input).ToCharArray();
			for (int i = 0; i < chars.Length; i++)
			{
				if (chars[i] >= FirstHiragana && chars[i] <= LastHiragana)
					chars[i] = (char)(chars[i] + HiraganaToKatakanaOffset);
			}
			return new string(chars);
		}

		private static bool IsHiragana(char c) => c >= FirstHiragana && c <= LastHiragana;

		private static bool IsKatakana(char c) => c >= FirstKatakana && c <= LastKatakana;

		private static bool IsVowel(char c) => "aiueo".IndexOf(c) >= 0;

		private static bool IsConsonant(char c) => c >= 'a' && c <= 'z' && !IsVowel(c);

		/// <summary>
		/// Reads the text left to right, taking the longest romaji syllable found at each place (in hiragana).
		/// A doubled consonant ("kk", "tch") gives a small tsu, an "n" before another consonant gives ん.
		/// </summary>
		private static string RomajiToKana(string input)
		{
			var result = new System.Text.StringBuilder(input.Length);
			string lower = input.ToLowerInvariant();
			int i = 0;
			while (i < lower.Length)
			{
				char c = lower[i];
				char next = i + 1 < lower.Length ? lower[i + 1] : '\0';
				if (IsConsonant(c) && c != 'n' && (next == c || (c == 't' && next == 'c')))
				{
					result.Append('っ');
					i++;
					continue;
				}

				string kana = null;
				int length = System.Math.Min(LongestRomaji, lower.Length - i);
				for (; length > 0; length--)
				{
					if (RomajiToHiragana.TryGetValue(lower.Substring(i, length), out kana))
						break;
				}
				if (kana != null)
				{
					result.Append(kana);
					i += length;
					continue;
				}

				if (c == 'n' && IsConsonant(next) && next != 'y')
					result.Append('ん');
				else
					result.Append(input[i]);
				i++;
			}
			return result.ToString();
		}

		private static Dictionary<string, string> BuildRomajiTable()
		{
			var table = new Dictionary<string, string>
			{
				{ "a", "あ" }, { "i", "い" }, { "u", "う" }, { "e", "え" }, { "o", "お" },
				{ "shi", "し" }, { "chi", "ち" }, { "tsu", "つ" }, { "fu", "ふ" }, { "ji", "じ" },
				{ "sha", "しゃ" }, { "shu", "しゅ" }, { "sho", "しょ" }, { "she", "しぇ" },
				{ "cha", "ちゃ" }, { "chu", "ちゅ" }, { "cho", "ちょ" }, { "che", "ちぇ" },
				{ "ja", "じゃ" }, { "ju", "じゅ" }, { "jo", "じょ" }, { "je", "じぇ" },
				{ "jya", "じゃ" }, { "jyu", "じゅ" }, { "jyo", "じょ" },
				{ "fa", "ふぁ" }, { "fi", "ふぃ" }, { "fe", "ふぇ" }, { "fo", "ふぉ" },
				{ "wi", "うぃ" }, { "we", "うぇ" },
				{ "va", "ゔぁ" }, { "vi", "ゔぃ" }, { "vu", "ゔ" }, { "ve", "ゔぇ" }, { "vo", "ゔぉ" },
				{ "nn", "ん" }, { "n'", "ん" }, { "-", "ー" },
				{ "xtu", "っ" }, { "ltu", "っ" }, { "xtsu", "っ" }, { "ltsu", "っ" },
				{ "xya", "ゃ" }, { "lya", "ゃ" }, { "xyu", "ゅ" }, { "lyu", "ゅ" }, { "xyo", "ょ" }, { "lyo", "ょ" },
				{ "xwa", "ゎ" }, { "lwa", "ゎ" },
				{ "xa", "ぁ" }, { "la", "ぁ" }, { "xi", "ぃ" }, { "li", "ぃ" }, { "xu", "ぅ" }, { "lu", "ぅ" },
				{ "xe", "ぇ" }, { "le", "ぇ" }, { "xo", "ぉ" }, { "lo", "ぉ" },
			};

			// Rows of the syllabary: consonant, then the kana for a, i, u, e, o ("" where the row has none).
			var rows = new[]
			{
				new[] { "k", "か", "き", "く", "け", "こ" },
				new[] { "g", "が", "ぎ", "ぐ", "げ", "ご" },
				new[] { "s", "さ", "し", "す", "せ", "そ" },
				new[] { "z", "ざ", "じ", "ず", "ぜ", "ぞ" },
				new[] { "t", "た", "ち", "つ", "て", "と" },
				new[] { "d", "だ", "ぢ", "づ", "で", "ど" },
				new[] { "n", "な", "に", "ぬ", "ね", "の" },
				new[] { "h", "は", "ひ", "ふ", "へ", "ほ" },
				new[] { "b", "ば", "び", "ぶ", "べ", "ぼ" },
				new[] { "p", "ぱ", "ぴ", "ぷ", "ぺ", "ぽ" },
				new[] { "m", "ま", "み", "む", "め", "も" },
				new[] { "y", "や", "", "ゆ", "いぇ", "よ" },
				new[] { "r", "ら", "り", "る", "れ", "ろ" },
				new[] { "w", "わ", "", "", "", "を" },
			};
			const string vowels = "aiueo";
			foreach (var row in rows)
			{
				for (int v = 0; v < vowels.Length; v++)
				{
					if (row[v + 1] != "")
						table[row[0] + vowels[v]] = row[v + 1];
				}
				// The "i" kana followed by a small ya, yu, yo: kya, sya, nya...
				string iKana = row[2];
				if (iKana != "" && row[0] != "y")
				{
					table[row[0] + "ya"] = iKana + "ゃ";
					table[row[0] + "yu"] = iKana + "ゅ";
					table[row[0] + "yo"] = iKana + "ょ";
				}
			}
			return table;
		}
	}
}
