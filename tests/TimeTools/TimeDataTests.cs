/*
 * Tests DigitsSpriteData lookups and the TimeUtils helpers that build a TimeSpan. NewDigits is the
 * shared builder that the view tests also use.
 */
using System;
using TimeTools;
using UnityEngine;
using Xunit;

namespace Tests.TimeTools
{
	public class TimeDataTests
	{
		/// <summary>
		/// Sets all ten digit sprites, plus minus and separator, into the asset's private fields by
		/// name. Each sprite has its own rect, so the sprites are distinct objects that Assert.Same
		/// can tell apart.
		/// </summary>
		internal static DigitsSpriteData NewDigits(out Sprite[] digits, out Sprite minus, out Sprite separator)
		{
			var data = ScriptableObject.CreateInstance<DigitsSpriteData>();
			string[] names = { "_zero", "_one", "_two", "_three", "_four", "_five", "_six", "_seven", "_eight", "_nine" };
			digits = new Sprite[10];
			for (int i = 0; i < 10; i++)
			{
				digits[i] = Sprite.Create(null, new Rect(i, 0, 1, 1), Vector2.zero);
				SerializedFields.Set(data, names[i], digits[i]);
			}
			minus = Sprite.Create(null, new Rect(0, 1, 1, 1), Vector2.zero);
			separator = Sprite.Create(null, new Rect(0, 2, 1, 1), Vector2.zero);
			SerializedFields.Set(data, "_minus", minus);
			SerializedFields.Set(data, "_separator", separator);
			return data;
		}

		[Fact]
		public void DigitSpritesAreFoundByDigitAndAnythingElseShowsZero()
		{
			var data = NewDigits(out var digits, out var minus, out var separator);

			for (int i = 0; i < 10; i++)
				Assert.Same(digits[i], data.GetSprite(i));
			// 10 and -3 are not single digits, so both fall back to the zero sprite.
			Assert.Same(digits[0], data.GetSprite(10));
			Assert.Same(digits[0], data.GetSprite(-3));
			Assert.Same(minus, data.GetMinusSprite());
			Assert.Same(separator, data.GetSeparatorSprite());
		}

		[Fact]
		public void TimesAreBuiltFromDigitPairs()
		{
			// Arguments are tens and units in pairs: 1,2 give 12 hours, 3,4 give 34 minutes, 5,6
			// give 56 seconds.
			Assert.Equal(new TimeSpan(12, 34, 56), TimeUtils.GetTimeFromHoursMinutesAndSecondsDecimals(1, 2, 3, 4, 5, 6));
			Assert.Equal(new TimeSpan(0, 9, 5), TimeUtils.GetTimeFromHoursMinutesAndSecondsDecimals(0, 0, 0, 9, 0, 5));
		}

		[Fact]
		public void TimesCarryValuesBeyondTheirRange()
		{
			// Overflow carries up: 90 min gives 1 h 30 min, and 1 h 60 min 75 s gives 2 h 1 min 15
			// s. Negative seconds borrow, so 1 h minus 30 s is 59 min 30 s.
			Assert.Equal(new TimeSpan(1, 30, 0), TimeUtils.GetTime(0, 90, 0));
			Assert.Equal(new TimeSpan(2, 1, 15), TimeUtils.GetTime(1, 60, 75));
			Assert.Equal(new TimeSpan(0, 59, 30), TimeUtils.GetTime(1, 0, -30));
		}
	}
}
