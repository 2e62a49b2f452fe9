/*
 * Tests of the clock puzzle popup, assembled in code from the puzzle components. ClockScene wires
 * every clock component to the same six digit containers and to one current-puzzle variable, which
 * is the only way a puzzle reaches them. The popup stays inactive until that wiring is complete.
 * Each test sets a puzzle on the variable and runs a frame so the components react. It then
 * presses the increment and validate buttons or types on the keyboard data. Finally it checks the
 * digits, what is shown or hidden, the hand rotations and the results published on the answer
 * event for that puzzle.
 */
using System;
using System.Linq;
using System.Reflection;
using InputSystemTools.VirtualKeyboards;
using Puzzles;
using Tests.Puzzles;
using TMPro;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests.CYRENO.World
{
	/// <summary>
	/// The clock puzzle popup as its prefab holds it: the clock (answer provider, validator and the 081 clock
	/// components) with its six digits, the up buttons of the hours and the tens of minutes in the top increment
	/// row, the hands, the seconds digits, the keyboard with its typed data, the
	/// validate button of 044, the puzzle text and the first-time text of a duration puzzle.
	/// </summary>
	public class ClockPuzzleTests
	{
		/// <summary>
		/// Owns the popup root; disposing destroys it and runs a frame, since Unity destroys
		/// objects only at the end of a frame.
		/// </summary>
		private sealed class ClockScene : IDisposable
		{
			/// <summary>
			/// Shared by the provider, validator, initializers, seconds displayer and text views;
			/// setting it is what starts a puzzle on the clock.
			/// </summary>
			public readonly PuzzleReactiveVariable Current = PuzzleAssets.Current();
			public readonly GameObject Root, Top, Bottom, Keyboard, HourHand, MinuteHand;
			/// <summary>
			/// Ordered hours tens, hours units, minutes tens, minutes units, seconds tens, seconds
			/// units; indices 4 and 5 are the objects the seconds displayer shows or hides.
			/// </summary>
			public readonly ReactiveIntDataContainer[] Digits = new ReactiveIntDataContainer[6];
			public readonly Button HourUp, TenMinutesUp, Validate;
			public readonly VirtualKeyboardInputData Typed;
			public readonly TMP_Text Text, FirstTime;

			public ClockScene()
			{
				Root = new GameObject("ClockPopup");
				// Kept inactive until every serialized field is set, so the components wake with
				// their references in place when it is activated.
				Root.SetActive(false);
				var clock = Child(Root, "Clock");
				// Each name is both the digit's object name and the serialized field that holds
				// that digit on the provider, initializer and hand view.
				string[] names = { "_hours_10", "_hours_1", "_minutes_10", "_minutes_1", "_seconds_10", "_seconds_1" };
				for (int i = 0; i < 6; i++)
					Digits[i] = Child(clock, names[i]).AddComponent<ReactiveIntDataContainer>();
				Top = Child(clock, "Top");
				Bottom = Child(clock, "Bottom");
				// Only the hour units (max 9) and the tens of minutes (max 5) get up buttons;
				// three clicks on each from midnight give 03:30:00.
				HourUp = Increment(Top, Digits[1], false, 9);
				TenMinutesUp = Increment(Top, Digits[2], false, 5);
				HourHand = Child(clock, "HourHand");
				MinuteHand = Child(clock, "MinuteHand");
				Keyboard = Child(Root, "Keyboard");
				Typed = Keyboard.AddComponent<VirtualKeyboardInputData>();

				var provider = clock.AddComponent<ClockBasedPuzzleAnswerProvider>();
				SerializedFields.Set(provider, "_virtualKeyboardData", Typed);
				SerializedFields.Set(clock.AddComponent<PuzzleValidator>(), "_currentPuzzle", Current);
				var initializer = clock.AddComponent<ClockBasedPuzzleClockInitializer>();
				SerializedFields.Set(initializer, "_incrementTopContainer", Top);
				SerializedFields.Set(initializer, "_incrementBottomContainer", Bottom);
				var hands = clock.AddComponent<ClockBasedPuzzleClockHandView>();
				SerializedFields.Set(hands, "_hourHand", HourHand);
				SerializedFields.Set(hands, "_minuteHand", MinuteHand);
				SerializedFields.Set(provider, "_currentPuzzle", Current);
				SerializedFields.Set(initializer, "_currentPuzzle", Current);
				// Each of the three components gets all six digits, matched by field name.
				foreach (var component in new Component[] { provider, initializer, hands })
					for (int i = 0; i < 6; i++)
						SerializedFields.Set(component, names[i], Digits[i]);
				// Looked up by name through Type, which throws if the class is absent from the
				// puzzle assembly.
				var seconds = clock.AddComponent(Type("ClockBasedPuzzleSecondsDisplayer"));
				SerializedFields.Set(seconds, "_currentPuzzle", Current);
				// These are the objects it toggles: visible for the duration puzzle, hidden for
				// the plain clock puzzle.
				SerializedFields.Set(seconds, "_secondsRelatedObjects", new[] { Digits[4].gameObject, Digits[5].gameObject });
				var keyboard = clock.AddComponent<ClockBasedPuzzleKeyboardInitializer>();
				SerializedFields.Set(keyboard, "_currentPuzzle", Current);
				SerializedFields.Set(keyboard, "_container", Keyboard);
				SerializedFields.Set(keyboard, "_inputData", Typed);

				var validate = Child(clock, "Validate");
				Validate = validate.AddComponent<Button>();
				// Fetched by name from the puzzle assembly; it sits beside the Button whose
				// onClick the tests invoke.
				validate.AddComponent(typeof(PuzzleValidator).Assembly.GetType("Puzzles.Views.PuzzleValidateAnswerButton"));
				Text = TextView(Root, "Text", typeof(PuzzleValidator).Assembly.GetType("Puzzles.Views.PuzzleTextView"));
				FirstTime = TextView(Root, "FirstTime", Type("ClockDurationFirstTimeTextView"));
				Root.SetActive(true);
				// One frame so the activated components run their start-up before a test sets a
				// puzzle.
				PlayerLoop.RunFrames(1);
			}

			/// <summary>
			/// Puts a TMP text and the given view, wired to the current puzzle, on one child; the
			/// text is returned for assertions.
			/// </summary>
			private TMP_Text TextView(GameObject parent, string name, Type view)
			{
				var go = Child(parent, name);
				var text = go.AddComponent<TextMeshProUGUI>();
				SerializedFields.Set(go.AddComponent(view), "_currentPuzzle", Current);
				return text;
			}

			/// <summary>
			/// A button named after its digit, with the looping increment view from the UI tools
			/// assembly bound to that digit; max is the highest value the digit takes.
			/// </summary>
			private static Button Increment(GameObject row, ReactiveIntDataContainer digit, bool isMinus, int max)
			{
				var go = Child(row, digit.name);
				var button = go.AddComponent<Button>();
				var increment = go.AddComponent(typeof(global::UITools.BasicButton).Assembly.GetType("UITools.Views.IntIncrementWithLoopButton"));
				SerializedFields.Set(increment, "_data", digit);
				SerializedFields.Set(increment, "_isMinus", isMinus);
				SerializedFields.Set(increment, "_max", max);
				return button;
			}

			/// <summary>
			/// The six digits as one string, e.g. 3:30:00 reads "033000".
			/// </summary>
			public string Clock => string.Concat(Digits.Select(d => d.Value));

			public void Dispose()
			{
				Object.Destroy(Root);
				PlayerLoop.RunFrames(1);
			}
		}

		private static Type Type(string name) => typeof(ClockBasedPuzzleData).Assembly.GetType(name, true);

		private static GameObject Child(GameObject parent, string name)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		/// <summary>
		/// Builds the non-public nested TimeData through Activator with nonPublic set, fills its
		/// three fields and returns the instance, since Set returns its target.
		/// </summary>
		private static object Time(int hours, int minutes, int seconds)
		{
			var time = Activator.CreateInstance(typeof(ClockDurationBasedPuzzleData).GetNestedType("TimeData", BindingFlags.NonPublic), true);
			SerializedFields.Set(time, "Hours", hours);
			SerializedFields.Set(time, "Minutes", minutes);
			return SerializedFields.Set(time, "Seconds", seconds);
		}

		[Fact]
		public void AClockPuzzleIsSolvedBySettingTheHandsToTheTimeOfItsText()
		{
			using var scene = new ClockScene();
			var puzzle = ScriptableObject.CreateInstance<ClockBasedPuzzleData>();
			SerializedFields.Set(puzzle, "_hours", 3);
			SerializedFields.Set(puzzle, "_minutes", 30);
			SerializedFields.Set(puzzle, "_timeTexts", new[] { "half past three" });
			var answers = new System.Collections.Generic.List<bool>();
			// Only answers to this puzzle are recorded, in order; the subscription is disposed at
			// the end of the test.
			using var _ = PuzzleEvents.Instance.PuzzleAnswerEvent.Where(a => a.Item1 == puzzle).Subscribe(a => answers.Add(a.Item2));

			scene.Current.SetValue(puzzle);
			PlayerLoop.RunFrames(1);

			// The clock starts at midnight with its buttons; no keyboard, no seconds; the text says the time to set.
			Assert.Equal("000000", scene.Clock);
			Assert.True(scene.Top.activeSelf && scene.Bottom.activeSelf);
			Assert.False(scene.Keyboard.activeSelf || scene.Digits[4].gameObject.activeSelf);
			Assert.Equal("half past three", scene.Text.text);

			// The first validate comes at 01:00:00 and fails; two more hour clicks and three
			// tens-of-minutes clicks reach 03:30:00, which passes, giving false then true.
			scene.HourUp.onClick.Invoke();
			scene.Validate.onClick.Invoke();
			for (int i = 0; i < 2; i++)
				scene.HourUp.onClick.Invoke();
			for (int i = 0; i < 3; i++)
				scene.TenMinutesUp.onClick.Invoke();
			PlayerLoop.RunFrames(1);
			scene.Validate.onClick.Invoke();

			Assert.Equal("033000", scene.Clock);
			Assert.Equal(new[] { false, true }, answers);
			// The minute hand points down, the hour hand halfway between 3 and 4.
			Assert.Equal(-90f, scene.MinuteHand.transform.localRotation.eulerAngles.z - 360f, 3);
			Assert.Equal(-15f, scene.HourHand.transform.localRotation.eulerAngles.z - 360f, 3);
		}

		[Fact]
		public void ADurationPuzzleShowsBothClocksAndTakesTheDurationOnTheKeyboardWithAHintWhenWrong()
		{
			using var scene = new ClockScene();
			var puzzle = ScriptableObject.CreateInstance<ClockDurationBasedPuzzleData>();
			SerializedFields.Set(puzzle, "_firstClock", Time(1, 5, 0));
			SerializedFields.Set(puzzle, "_secondClock", Time(2, 35, 20));
			SerializedFields.Set(puzzle, "_shouldWriteTime", true);
			SerializedFields.Set(puzzle, "_timeTexts", new[] { "1h30", "90min" });
			var answers = new System.Collections.Generic.List<bool>();
			using var _ = PuzzleEvents.Instance.PuzzleAnswerEvent.Where(a => a.Item1 == puzzle).Subscribe(a => answers.Add(a.Item2));
			(string, string) hint = default;
			using var __ = scene.Typed.OnWrongAnswer.Subscribe(h => hint = h);

			scene.Current.SetValue(puzzle);
			PlayerLoop.RunFrames(1);

			// The first clock as text, the second on the clock with its seconds; the keyboard instead of the buttons.
			Assert.Equal("01:05:00", scene.FirstTime.text);
			// 02:35:20 minus 01:05:00 is 1:30:20, which the accepted texts give as "1h30" or
			// "90min"; the char limit checked next is 5, the length of "90min".
			Assert.Equal("023520", scene.Clock);
			Assert.True(scene.Digits[4].gameObject.activeSelf && scene.Keyboard.activeSelf);
			Assert.False(scene.Top.activeSelf || scene.Text.gameObject.activeSelf);
			Assert.Equal(5, scene.Typed.CharLimit.Value);

			// Typed one char at a time, as key presses arrive.
			foreach (char c in "91min")
				scene.Typed.ProcessCharInput(c, false);
			scene.Validate.onClick.Invoke();
			Assert.Equal(("91min", "90min"), hint);
			// The trailing space in "1h30 " still counts as a right answer.
			scene.Typed.SetValue("1h30 ");
			scene.Validate.onClick.Invoke();

			Assert.Equal(new[] { false, true }, answers);
		}
	}
}
