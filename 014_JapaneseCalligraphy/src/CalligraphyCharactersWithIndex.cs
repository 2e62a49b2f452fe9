/*
 * Pairs a list of Japanese characters with a starting position, and offers factory methods that
 * build it from one kanji, a whole word or a kana list.
 */
using System.Collections.Generic;
using Japanese;

namespace JapaneseCalligraphy
{
	public class CalligraphyCharactersWithIndex
	{
		public readonly List<JapaneseCharacter> Characters;
		public readonly int Index;
		
		/// <summary>
		/// The list is stored by reference as given, and index defaults to 0, so FromKanji and
		/// FromWord start at the first character.
		/// </summary>
		public CalligraphyCharactersWithIndex(List<JapaneseCharacter> characters, int index = 0)
		{
			Characters = characters;
			Index = index;
		}


		public static CalligraphyCharactersWithIndex FromKanji(char kanji)
		{
			var list = new List<JapaneseCharacter>();
			list.Add(new Kanji(kanji));
			return new CalligraphyCharactersWithIndex(list);
		}
		
		public static CalligraphyCharactersWithIndex FromWord(string word)
		{
			return new CalligraphyCharactersWithIndex(word.GetJapaneseCharacters());
		}
		
		public static CalligraphyCharactersWithIndex FromKana(List<Kana> kana, int index)
		{
			// Copies into a new List<JapaneseCharacter> because a List<Kana> cannot be passed
			// where that list type is expected.
			return new CalligraphyCharactersWithIndex(new List<JapaneseCharacter>(kana), index);
		}
	}
}
