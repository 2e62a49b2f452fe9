/*
 * Tests DateTimeUtils date series and ChildrenOrderRandomizer, which shuffles a transform's
 * children while keeping one child in place.
 */
using System;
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

			// The daily series starts at midnight and runs to the first step on or after the end,
			// which gives four dates for a two-day span.
			DateTime[] days = DateTimeUtils.GenerateDailyDateArray(start, start.AddDays(2));
			DateTime[] hours = DateTimeUtils.GenerateHourlyDateArray(start, start.AddHours(1));

			Assert.Equal(new DateTime(2026, 3, 4, 0, 0, 0, DateTimeKind.Utc), days[0]);
			// The series ends at the first step on or after the end: the 4th, 5th, 6th and 7th.
			Assert.Equal(4, days.Length);
			// The hourly series drops the minutes and seconds of the start.
			Assert.Equal(new DateTime(2026, 3, 4, 17, 0, 0, DateTimeKind.Utc), hours[0]);
			Assert.Equal(DateTimeKind.Utc, days[0].Kind);
		}

		[Fact]
		public void ChildrenRandomizerKeepsTheExceptedChildAtItsIndex()
		{
			var parent = new GameObject("List");
			var randomizer = parent.AddComponent<ChildrenOrderRandomizer>();
			var children = Enumerable.Range(0, 6).Select(i => new GameObject("Child" + i)).ToArray();
			foreach (var child in children)
				child.transform.SetParent(parent.transform);

			// Shuffles the other five children.
			randomizer.RandomizeExcept(children[2]);

			Assert.Equal(2, children[2].transform.GetSiblingIndex());
			// The order is random, so both sides are sorted by name to check that no child was
			// lost or added.
			Assert.Equal(children.OrderBy(c => c.name), parent.transform.GetChildren().Select(t => t.gameObject).OrderBy(c => c.name));
			Object.Destroy(parent);
			PlayerLoop.RunFrames(1);
		}
	}
}
