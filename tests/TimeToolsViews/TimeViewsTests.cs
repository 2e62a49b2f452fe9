/*
 * Tests the time views. TimeDisplayer renders a TimeReactiveVariable as four digit sprites, and
 * DigitSpriteImageView shows a parent container's number. The view types are looked up by name,
 * and TimerHud wires their private fields by reflection, then reads back the shown digits by
 * finding each renderer's sprite in the digit array.
 */
using System;
using Tests.TimeTools;
using TimeTools;
using Tools;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests.TimeToolsViews
{
	public class TimeViewsTests
	{
		/// <summary>
		/// The view types sit in the assembly of DigitsSpriteData under the TimeTools.Views
		/// namespace; GetType returns null for a name it does not find.
		/// </summary>
		private static Type GameType(string name) => typeof(DigitsSpriteData).Assembly.GetType("TimeTools.Views." + name);

		/// <summary>A world-space timer: tens and units SpriteRenderers for minutes and seconds.</summary>
		private sealed class TimerHud : IDisposable
		{
			public readonly GameObject Root = new GameObject("TimerHud");
			public readonly TimeReactiveVariable Time = ScriptableObject.CreateInstance<TimeReactiveVariable>();
			private readonly Sprite[] _digits;
			/// <summary>
			/// Minutes tens, minutes units, seconds tens, seconds units, matching the slots of
			/// Shown.
			/// </summary>
			private readonly SpriteRenderer[] _renderers = new SpriteRenderer[4];

			public TimerHud()
			{
				// Kept inactive until every field is set, so the displayer's activation code sees
				// a complete setup.
				Root.SetActive(false);
				var data = TimeDataTests.NewDigits(out _digits, out _, out _);
				var displayer = Root.AddComponent(GameType("TimeDisplayer"));
				SerializedFields.Set(displayer, "_timeInSecVariable", Time);
				SerializedFields.Set(displayer, "_digitSprites", data);
				string[] units = { "_minutes", "_seconds" };
				for (int u = 0; u < 2; u++)
				{
					// Fills the renderer fields of the displayer's own minutes and seconds view
					// objects instead of replacing those objects.
					object view = SerializedFields.Get(displayer, units[u]);
					_renderers[u * 2] = NewRenderer(units[u] + " tens");
					_renderers[u * 2 + 1] = NewRenderer(units[u] + " units");
					view.GetType().GetField("DozenSpriteRenderer").SetValue(view, _renderers[u * 2]);
					view.GetType().GetField("UnitSpriteRenderer").SetValue(view, _renderers[u * 2 + 1]);
				}
				Root.SetActive(true);
			}

			private SpriteRenderer NewRenderer(string name)
			{
				var go = new GameObject(name);
				go.transform.SetParent(Root.transform);
				return go.AddComponent<SpriteRenderer>();
			}

			/// <summary>What the four renderers show, as "MM:SS".</summary>
			public string Shown
			{
				get
				{
					// Each sprite's position in the digit array is its digit. A renderer showing
					// any other sprite, or none, gives -1.
					var d = Array.ConvertAll(_renderers, r => Array.IndexOf(_digits, r.sprite));
					return $"{d[0]}{d[1]}:{d[2]}{d[3]}";
				}
			}

			public void Dispose()
			{
				Object.Destroy(Root);
				PlayerLoop.RunFrames(1);
			}
		}

		[Fact]
		public void TheTimerShowsMinutesAndSecondsOfTheClock()
		{
			using var hud = new TimerHud();
			// Before any Init the displayer shows all zeros.
			Assert.Equal("00:00", hud.Shown);

			hud.Time.Init(125f);
			// 125 s is 2 min 5 s.
			Assert.Equal("02:05", hud.Shown);

			hud.Time.Increment(-0.5f);
			// 124.5 s shows as 02:04, so the fraction of a second is dropped.
			Assert.Equal("02:04", hud.Shown);
		}

		[Fact]
		public void TheTimerFollowsARunningClock()
		{
			using var hud = new TimerHud();
			var clockObject = new GameObject("Clock");
			clockObject.SetActive(false);
			clockObject.transform.SetParent(hud.Root.transform);
			var clock = clockObject.AddComponent<ClockUpdater>();
			SerializedFields.Set(clock, "_timerVariable", hud.Time);
			SerializedFields.Set(clock, "_startAutomatically", true);
			SerializedFields.Set(clock, "_decrement", true);
			SerializedFields.Set(clock, "_initValueSeconds", new Optional<float>(62f));
			clockObject.SetActive(true);
			// The displayer shows the 62 s init value, that is 1 min 2 s, as soon as the clock
			// object is activated.
			Assert.Equal("01:02", hud.Shown);

			// 91 frames are about 3.033 s. 62 - 3.033 is about 58.97, whose whole seconds show as
			// 58.
			PlayerLoop.RunFrames(ClockScene.FramesPerSecond * 3 + 1);

			Assert.Equal("00:58", hud.Shown);
		}

		[Fact]
		public void From99MinutesTheTimerShows9999AndBelowZero0000()
		{
			using var hud = new TimerHud();

			hud.Time.Init(99 * 60 + 30);
			// From 99 minutes on, every digit shows 9, whatever the seconds are.
			Assert.Equal("99:99", hud.Shown);

			hud.Time.Init(98 * 60 + 59);
			Assert.Equal("98:59", hud.Shown);

			hud.Time.Init(-5f);
			// Negative times show as zero.
			Assert.Equal("00:00", hud.Shown);
		}

		[Fact]
		public void ADisabledTimerDoesNotFollowTheClockAndCatchesUpWhenEnabled()
		{
			using var hud = new TimerHud();
			hud.Time.Init(10f);
			hud.Root.SetActive(false);

			hud.Time.Init(20f);
			// While inactive the displayer ignores changes and keeps showing 10 s.
			Assert.Equal("00:10", hud.Shown);

			hud.Root.SetActive(true);
			// On re-enable it reads the current value without waiting for another change.
			Assert.Equal("00:20", hud.Shown);
		}

		[Fact]
		public void TheDigitImageShowsTheNumberOfItsParentContainer()
		{
			var data = TimeDataTests.NewDigits(out var digits, out _, out _);
			var root = new GameObject("Counter");
			root.SetActive(false);
			var container = root.AddComponent<ReactiveIntDataContainer>();
			SerializedFields.Set(container, "_startValue", new Optional<int>(3));
			var imageObject = new GameObject("Digit");
			imageObject.transform.SetParent(root.transform);
			var view = imageObject.AddComponent(GameType("DigitSpriteImageView"));
			SerializedFields.Set(view, "_digitSpriteData", data);
			root.SetActive(true);
			// The Image is read from the view's object; this test never adds one.
			var image = imageObject.GetComponent<Image>();
			Assert.Same(digits[3], image.sprite);

			container.SetValue(7);
			Assert.Same(digits[7], image.sprite);

			// Not a single digit: the zero sprite.
			container.SetValue(12);
			Assert.Same(digits[0], image.sprite);

			Object.Destroy(root);
			// Destroy only takes effect at the end of a frame, so one frame runs before the test
			// ends.
			PlayerLoop.RunFrames(1);
		}
	}
}
