/*
 * Keeps an ordered list of characters and a current position. Whenever the list or the position
 * changes, it pushes the character at that position into a JapaneseCharacterDataContainer.
 * Stepping forward or back wraps around the ends, and both the list and the position are exposed
 * reactively.
 */
using System.Collections.Generic;
using Japanese;
using Tools;
using UniRx;
using UnityEngine;

namespace JapaneseCalligraphy
{
	public class WordCalligraphyDataContainer : MonoBehaviour
	{
		[SerializeField] private JapaneseCharacterDataContainer _visibleCharacterData;
		private readonly ReactiveCollection<JapaneseCharacter> _japaneseCharacters = new ReactiveCollection<JapaneseCharacter>();
		private readonly ReactiveProperty<int> _index = new ReactiveProperty<int>();

		public IReadOnlyReactiveCollection<JapaneseCharacter> JapaneseCharacters => _japaneseCharacters;
		public IReadOnlyReactiveProperty<int> Index => _index;

		public void SetCharacters(IEnumerable<JapaneseCharacter> characters, int startIndex = 0)
		{
			_japaneseCharacters.Clear();
			_japaneseCharacters.AddRange(characters);
			// startIndex must be a valid position in the new list, because
			// RefreshJapaneseCharacter indexes with it directly.
			_index.Value = startIndex;
			RefreshJapaneseCharacter();
		}


		private void RefreshJapaneseCharacter()
		{
			if (_japaneseCharacters.IsNullOrEmpty())
			{
				// An empty list sends null with false to the visible data; a non-empty one sends
				// the current character with true.
				_visibleCharacterData.SetValue(null, false);
			}
			else
			{
				_visibleCharacterData.SetValue(_japaneseCharacters[_index.Value], true);
			}
		}

		public void GoToNextCharacter()
		{
			IncrementIndex(1);
		}
		
		public void GoToPreviousCharacter()
		{
			IncrementIndex(-1);
		}

		/// <summary>
		/// Looks at a neighbour relative to the current position without moving it.
		/// </summary>
		public JapaneseCharacter GetCharacter(int inc)
		{
			var index = GetIndex(_index.Value, inc);
			return _japaneseCharacters[index];
		}

		private void IncrementIndex(int inc)
		{
			_index.Value = GetIndex(_index.Value, inc);
			RefreshJapaneseCharacter();
		}

		/// <summary>
		/// Wraps by jumping to the opposite end. With 4 characters, 3+1 gives 0 and 0-1 gives 3. It
		/// is not a modulo: from 0 an inc of 5 gives 5, which is at least 4, so the result is 0,
		/// not 1.
		/// </summary>
		private int GetIndex(int currentIndex, int inc)
		{
			var max = _japaneseCharacters.Count;
			var newIndex = currentIndex + inc;
			
			if (newIndex < 0)
			{
				newIndex = max - 1;
			}
			else if (newIndex >= max)
			{
				newIndex = 0;
			}
			
			return newIndex;
		}
	}
}
