using System;
using System.Collections.Generic;
using System.Linq;
using Tools;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests.Tools
{
	public class ExtensionRulesTests
	{
		[Fact]
		public void DateSeriesStartAtTheRoundedDownDate()
		{
			var start = new DateTime(2026, 3, 4, 17, 45, 30, DateTimeKind.Utc);

			DateTime[] days = DateTimeUtils.GenerateDailyDateArray(start, start.AddDays(2));
			DateTime[] hours = DateTimeUtils.GenerateHourlyDateArray(start, start.AddHours(1));

			Assert.Equal(new DateTime(2026, 3, 4, 0, 0, 0, DateTimeKind.Utc), days[0]);
			// The series ends at the first step on or after the end: the 4th, 5th, 6th and 7th.
			Assert.Equal(4, days.Length);
			Assert.Equal(new DateTime(2026, 3, 4, 17, 0, 0, DateTimeKind.Utc), hours[0]);
			Assert.Equal(DateTimeKind.Utc, days[0].Kind);
		}

		[Fact]
		public void SecondsReadBackToTheSameDate()
		{
			var date = new DateTime(2026, 12, 13, 10, 20, 30, 999);

			long seconds = date.ToSeconds();

			Assert.Equal(date.RoundToSeconds(), DateTimeUtils.CreateFromSeconds(seconds));
		}

		[Fact]
		public void ShuffleKeepsTheElementsAndTheKeptOneInPlace()
		{
			var list = Enumerable.Range(0, 20).ToList();

			list.Shuffle(7);

			Assert.Equal(7, list[7]);
			Assert.Equal(Enumerable.Range(0, 20), list.OrderBy(i => i));
		}

		[Fact]
		public void ChildrenRandomizerKeepsTheExceptedChildAtItsIndex()
		{
			var parent = new GameObject("List");
			var randomizer = parent.AddComponent<ChildrenOrderRandomizer>();
			var children = Enumerable.Range(0, 6).Select(i => new GameObject("Child" + i)).ToArray();
			foreach (var child in children)
				child.transform.SetParent(parent.transform);

			randomizer.RandomizeExcept(children[2]);

			Assert.Equal(2, children[2].transform.GetSiblingIndex());
			Assert.Equal(children.OrderBy(c => c.name), parent.transform.GetChildren().Select(t => t.gameObject).OrderBy(c => c.name));
			Object.Destroy(parent);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void LastElementsKeepTheirOrder()
		{
			var commands = new List<string> { "a", "b", "c", "d" };

			Assert.Equal(new[] { "c", "d" }, commands.GetLastNElements(2));
			Assert.Equal(commands, commands.GetLastNElements(10));
		}

		[Fact]
		public void ParametersAreReplacedInOrderAndEmptySearchesSkipped()
		{
			string text = "#A and #B".Replace(("#A", "#B"), ("#B", "x"), ("", "never"));

			Assert.Equal("x and x", text);
		}

		[Fact]
		public void EmptinessCoversStringsArraysAndSequences()
		{
			Assert.True(((string)null).IsNullOrEmpty());
			Assert.True(new int[0].IsNullOrEmpty());
			Assert.True(((List<int>)null).IsNullOrEmpty());
			Assert.True(Enumerable.Empty<int>().Where(i => i > 0).IsNullOrEmpty());
			Assert.False(new[] { "x" }.IsNullOrEmpty());
		}

		[Fact]
		public void SoundIsPlayedOnlyOnAnActiveSource()
		{
			var go = new GameObject("Speaker");
			var source = go.AddComponent<AudioSource>();
			var clip = AudioClip.Create("beep", 4410, 1, 44100, false);

			source.enabled = false;
			source.PlayIfPossible(clip);
			Assert.Empty(source.OneShots);

			source.enabled = true;
			source.PlayIfPossible(clip, 0.5f);
			Assert.Equal(new[] { clip }, source.OneShots);
			Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void ADoubleIsWrittenWithTheCultureDigitGroupingAndUpToTwoDecimals()
		{
			var previous = System.Globalization.CultureInfo.CurrentCulture;
			try
			{
				System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("en-US");
				Assert.Equal("12,345.5", 12345.5.ToCultureString());
				Assert.Equal("3", 3.0.ToCultureString());
				System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("fr-FR");
				Assert.Equal("0,33", (1.0 / 3.0).ToCultureString());
			}
			finally
			{
				System.Globalization.CultureInfo.CurrentCulture = previous;
			}
		}
	}
}
