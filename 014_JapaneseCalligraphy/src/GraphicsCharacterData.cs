/*
 * Asset holding stroke data for a set of characters. It looks entries up by character string and
 * caches each entry that is found.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace JapaneseCalligraphy
{
	[CreateAssetMenu(menuName = "Scriptables/Japanese Calligraphy/Graphics Character Data")]
	public class GraphicsCharacterData : ScriptableObject
	{
		[SerializeField, HideInInspector] private CharacterStrokes[] _data;

		/// <summary>
		/// Only hits are cached, so a character missing from _data is rescanned on every call.
		/// </summary>
		private readonly Dictionary<string, CharacterStrokes> _cache = new Dictionary<string, CharacterStrokes>();

		public int Size
		{
			get
			{
				if (_data != null)
				{
					return _data.Length;
				}

				return 0;
			}
		}
		
		public CharacterStrokes Get(string character)
		{
			if (_cache.ContainsKey(character))
			{
				return _cache[character];
			}
			
			// Linear scan; if two entries share a character, the earlier one is returned.
			var result = _data.FirstOrDefault(e => e.character == character);
			if (result == null)
			{
				return null;
			}

			_cache[character] = result;
			return result;
		}

		public void SetData(CharacterStrokes[] data)
		{
			_data = data;
		}

		/// <summary>
		/// The base returns null; GraphicsKanaData overrides it with a real list.
		/// </summary>
		public virtual string[] GetAllowedCharacters()
		{
			return null;
		}
	}
}
