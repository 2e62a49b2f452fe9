/*
 * Asset holding one sprite per decimal digit, plus minus and separator sprites, for drawing
 * numbers glyph by glyph.
 */
using UnityEngine;

namespace TimeTools
{
	[CreateAssetMenu(menuName = "Scriptables/TimeTools/Digit Sprite Data")]
	public class DigitsSpriteData : ScriptableObject
	{
		[SerializeField]
		private Sprite _zero;
		[SerializeField]
		private Sprite _one;
		[SerializeField]
		private Sprite _two;
		[SerializeField]
		private Sprite _three;
		[SerializeField]
		private Sprite _four;
		[SerializeField]
		private Sprite _five;
		[SerializeField]
		private Sprite _six;
		[SerializeField]
		private Sprite _seven;
		[SerializeField]
		private Sprite _eight;
		[SerializeField]
		private Sprite _nine;
		[SerializeField]
		private Sprite _minus;
		[SerializeField]
		private Sprite _separator;

		/// <summary>
		/// Maps a single digit from 0 to 9 to its sprite, so callers must split numbers into digits
		/// first.
		/// </summary>
		public Sprite GetSprite(int digit)
		{
			switch (digit)
			{
				case 0:
					return _zero;
				case 1:
					return _one;
				case 2:
					return _two;
				case 3:
					return _three;
				case 4:
					return _four;
				case 5:
					return _five;
				case 6:
					return _six;
				case 7:
					return _seven;
				case 8:
					return _eight;
				case 9:
					return _nine;
				// Any value outside 0 to 9, such as 10 or -1, falls back to the zero sprite rather
				// than failing.
				default:
					return _zero;
			}
		}

		public Sprite GetMinusSprite()
		{
			return _minus;
		}

		public Sprite GetSeparatorSprite()
		{
			return _separator;
		}
	}
}
