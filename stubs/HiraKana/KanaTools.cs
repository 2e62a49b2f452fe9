// Stand-in for the HiraKana library's KanaTools (kana conversion): hiragana to katakana, the only call the built files make.
namespace HiraKana
{
	public class KanaTools
	{
		private const char FirstHiragana = 'ぁ';
		private const char LastHiragana = 'ゖ';
		private const int HiraganaToKatakanaOffset = 'ァ' - 'ぁ';

		/// <summary>
		/// Each hiragana becomes the katakana of the same sound; every other character is kept.
		/// </summary>
		public string ToKatakana(string input)
		{
			if (string.IsNullOrEmpty(input))
				return input;
			char[] chars = input.ToCharArray();
			for (int i = 0; i < chars.Length; i++)
			{
				if (chars[i] >= FirstHiragana && chars[i] <= LastHiragana)
					chars[i] = (char)(chars[i] + HiraganaToKatakanaOffset);
			}
			return new string(chars);
		}
	}
}
