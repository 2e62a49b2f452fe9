/*
 * Drives the virtual keyboard end to end: each test builds a fresh VirtualKeyboardScene, feeds it
 * on-screen clicks and physical key presses, and checks the value, caret, text views and events of
 * its input data. The constructor and Dispose reset and clear the simulated input around every
 * test, and each test destroys its scene before returning. The validate test plays the game's part
 * by subscribing to the submit event and answering with a right or wrong verdict.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace Tests.InputSystemTools
{
	/// <summary>
	/// The virtual keyboard: on-screen keys (clicked) and physical keys (typed) write into
	/// VirtualKeyboardInputData; delete, space, caps lock and mode keys; validate submits the typed
	/// answer, which the answer's checker (the game's part) judges right or wrong.
	/// </summary>
	public class VirtualKeyboardTests : System.IDisposable
	{
		public VirtualKeyboardTests() => InputScene.Reset();

		public void Dispose() => InputScene.Clear();

		[Fact]
		public void OnScreenAndPhysicalKeysTypeIntoTheData()
		{
			var scene = new VirtualKeyboardScene();

			// Clicks and physical presses write into one value in order: c, a, space and b give
			// "ca b", with the caret after the fourth character.
			VirtualKeyboardScene.Click(scene.Key('c'));
			VirtualKeyboardScene.Type(Key.A);
			VirtualKeyboardScene.Type(Key.Space);
			VirtualKeyboardScene.Click(scene.Key('b'));

			Assert.Equal("ca b", scene.Data.Value);
			Assert.Equal("ca b", scene.TypedText.text);
			Assert.Equal(4, scene.Data.CaretPosition.Value);
			// LastKeyPressed is the on-screen key clicked last, b.
			Assert.Same(scene.Key('b'), scene.Keyboard.LastKeyPressed);

			// Physical backspace and the on-screen delete key each remove the last character.
			VirtualKeyboardScene.Type(Key.Backspace);
			Assert.Equal("ca ", scene.Data.Value);
			VirtualKeyboardScene.Click(scene.Delete);
			Assert.Equal("ca", scene.Data.Value);
			scene.Destroy();
		}

		[Fact]
		public void HeldDeleteKeepsErasingAfterItsDelay()
		{
			var scene = new VirtualKeyboardScene();
			scene.Data.SetValue("abcdefgh");
			var backspace = Keyboard.current.backspaceKey;

			InputScene.Press(backspace);
			PlayerLoop.RunFrames(1);
			// The first frame of the press erases one character at once.
			Assert.Equal("abcdefg", scene.Data.Value);
			PlayerLoop.RunFrames(20);
			// Twenty frames later, about 0.67 s, the hold delay has not run out, so nothing more
			// is erased.
			Assert.Equal("abcdefg", scene.Data.Value);
			PlayerLoop.RunFrames(15);
			InputScene.Release(backspace);
			PlayerLoop.RunFrames(1);
			var afterHold = scene.Data.Value;
			PlayerLoop.RunFrames(15);

			// Erasing repeats every 0.2 s once held 0.8 s: two to three more characters in 1.2 s.
			Assert.InRange(afterHold.Length, 4, 5);
			// xUnit's StartsWith takes the expected start first: the remaining text must be a
			// prefix of "abcdefgh", so erasing only ever removed from the end.
			Assert.StartsWith(afterHold, "abcdefgh");
			// After the release, fifteen more frames erase nothing.
			Assert.Equal(afterHold, scene.Data.Value);
			scene.Destroy();
		}

		[Fact]
		public void CapsLockTurnsTheLetterKeysToUpperCaseUntilPressedAgain()
		{
			var scene = new VirtualKeyboardScene();

			VirtualKeyboardScene.Click(scene.CapsLock);
			// One click on caps lock changes the value of the letter keys themselves, so key a now
			// types A.
			Assert.Equal('A', scene.Key('a').Value);
			VirtualKeyboardScene.Click(scene.Key('a'));
			PlayerLoop.RunFrames(2);
			VirtualKeyboardScene.Click(scene.Key('a'));
			Assert.Equal("AA", scene.Data.Value);

			// The physical caps lock toggles the same state back: key e reads lower case again and
			// physical E types e.
			VirtualKeyboardScene.Type(Key.CapsLock);
			Assert.Equal('e', scene.Key('e').Value);
			VirtualKeyboardScene.Type(Key.E);
			Assert.Equal("AAe", scene.Data.Value);
			scene.Destroy();
		}

		[Fact]
		public void ModeKeySwitchesThePanelsAndTheirKeysTypeOnScreenOnly()
		{
			var scene = new VirtualKeyboardScene();
			Assert.True(scene.LettersPanel.activeSelf);
			Assert.False(scene.NumbersPanel.activeSelf);

			// The mode key is found by name under the root, and one frame lets the switch apply
			// before the panels are checked.
			VirtualKeyboardScene.Click(scene.Root.transform.Find("ToNumbers"));
			PlayerLoop.RunFrames(1);

			Assert.Same(scene.Numbers, scene.Modes.Mode.Value);
			Assert.False(scene.LettersPanel.activeSelf);
			Assert.True(scene.NumbersPanel.activeSelf);
			VirtualKeyboardScene.Click(scene.Key('1'));
			VirtualKeyboardScene.Type(Key.Digit1);
			// Only the click typed; Digit1 is ignored because this key opts out of keyboard
			// mapping.
			Assert.Equal("1", scene.Data.Value);
			scene.Destroy();
		}

		[Fact]
		public void ValidateSubmitsTheAnswerThatTheCheckerJudges()
		{
			var scene = new VirtualKeyboardScene(trim: true);
			scene.Data.SetCharLimit(4, true);
			var verdicts = new List<string>();
			// The answer's checker, as the game's exercise holds it.
			scene.Data.OnInputSubmit.Subscribe(answer =>
			{
				// The checker accepts only "cab"; anything else is reported wrong, along with
				// "cab" as the expected answer.
				if (answer == "cab")
					scene.Data.NotifyCorrectAnswer(answer);
				else
					scene.Data.NotifyWrongAnswer(answer, "cab");
			});
			scene.Data.OnCorrectAnswer.Subscribe(a => verdicts.Add("right " + a));
			// Item1 is the submitted answer and Item2 the expected one.
			scene.Data.OnWrongAnswer.Subscribe(t => verdicts.Add("wrong " + t.Item1 + " for " + t.Item2));

			VirtualKeyboardScene.Type(Key.C);
			VirtualKeyboardScene.Type(Key.A);
			// Two typed characters fill two of the four slots, and the placeholder view marks the
			// two left.
			Assert.Equal("caˍˍ", scene.PlaceHolderText.text);
			// Enter submits "ca" and gets a wrong verdict but leaves the value, so B then makes
			// "cab", which the validate click submits for a right verdict, in that order.
			VirtualKeyboardScene.Type(Key.Enter);
			VirtualKeyboardScene.Type(Key.B);
			VirtualKeyboardScene.Click(scene.Validate);

			Assert.Equal(new[] { "wrong ca for cab", "right cab" }, verdicts);
			scene.Destroy();
		}

		[Fact]
		public void TypingStopsAtTheCharLimitAndTrimmedSpacesAreDropped()
		{
			var scene = new VirtualKeyboardScene(trim: true);
			scene.Data.SetCharLimit(2, false);

			VirtualKeyboardScene.Type(Key.A);
			VirtualKeyboardScene.Type(Key.Space);
			VirtualKeyboardScene.Type(Key.B);
			VirtualKeyboardScene.Type(Key.C);

			// The space is trimmed away, and C is refused because "ab" already fills the limit of
			// two.
			Assert.Equal("ab", scene.Data.Value);
			Assert.True(scene.Data.ReachedCharLimit());
			// Both slots are filled, so the placeholder view shows just the value.
			Assert.Equal("ab", scene.PlaceHolderText.text);
			scene.Destroy();
		}

		[Fact]
		public void ManualInputFieldAndTheDataFollowEachOther()
		{
			var scene = new VirtualKeyboardScene();
			var fieldObject = VirtualKeyboardScene.Child(scene.Root, "Field");
			// The field stays inactive while the view is added and wired to the data, with its
			// reset on enable turned off.
			fieldObject.SetActive(false);
			var field = fieldObject.AddComponent<TMPro.TMP_InputField>();
			field.textComponent = VirtualKeyboardScene.Child(fieldObject, "Text").AddComponent<TMPro.TextMeshProUGUI>();
			var view = fieldObject.AddComponent(typeof(global::InputSystemTools.VirtualKeyboards.VirtualKeyboard).Assembly.GetType("InputSystemTools.VirtualKeyboards.VirtualKeyboardManualInputFieldView"));
			SerializedFields.Set(view, "_inputData", scene.Data);
			SerializedFields.Set(view, "_resetOnEnable", false);
			fieldObject.SetActive(true);
			PlayerLoop.RunFrames(1);

			VirtualKeyboardScene.Click(scene.Key('c'));
			// Data to field: a click on key c shows up as the field's text.
			Assert.Equal("c", field.text);

			// While the field is selected, an edit to its text reaches the data within a frame.
			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(fieldObject);
			field.text = "cab";
			PlayerLoop.RunFrames(1);
			Assert.Equal("cab", scene.Data.Value);

			scene.Data.SetCharLimit(4, false);
			// A data limit of four appears on the field as a character limit of six.
			Assert.Equal(6, field.characterLimit);

			// Once deselected and deactivated, the field's edits no longer reach the data, which
			// keeps "cab".
			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
			field.DeactivateInputField();
			field.text = "zzz";
			PlayerLoop.RunFrames(1);
			Assert.Equal("cab", scene.Data.Value);
			scene.Destroy();
		}
	}
}
