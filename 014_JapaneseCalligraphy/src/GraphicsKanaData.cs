/*
 * Kana version of the stroke data asset. Its allowed characters are every hiragana followed by
 * every katakana from JapaneseConstants, each converted to a string.
 */
using System.Collections.Generic;
using System.Linq;
using Japanese;
using UnityEngine;

namespace JapaneseCalligraphy
{
	[CreateAssetMenu(menuName = "Scriptables/Japanese Calligraphy/Kana Data")]
	public class GraphicsKanaData : GraphicsCharacterData
	{
		public override string[] GetAllowedCharacters()
		{
			var list = new List<string>();
			list.AddRange(JapaneseConstants.HiranaganaList.Select(c => c.ToString()));
			list.AddRange(JapaneseConstants.KatakanaList.Select(c => c.ToString()));
			
			return list.ToArray();
		}
	}
}
