/*
 * Each test builds a fresh KanaKeyboardScene and drives it with simulated pointer taps, holds,
 * drags and navigation calls. It then checks the typed string in the keyboard data, key and slot
 * labels, whether the popup content is shown, and which slot index the kana container marks as
 * selected. The constructor and Dispose both clear the cancelable action stack and the input scene
 * and switch multi-tapping off, because those are shared singletons that would otherwise carry one
 * test's state into the next. Frame counts between taps set the timing: a few frames stay within
 * the multi-tap window, and WaitPastMultiTapWindow leaves it.
 */
using Japanese;
using Japanese.VirtualKeyboards;
using Tests.InputSystemTools;
using Tests.Tools;
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests.JapaneseVirtualKeyboards
{
	/// <summary>
	/// The kana layer of the virtual keyboard: flick keys type their kana, quick re-taps cycle it,
	/// a hold or a flick opens the popup whose selected slot types itself, the dakuten key cycles the
	/// last kana's voiced forms and the switch turns every key to katakana.
	/// </summary>
	public class KanaKeyboardTests : System.IDisposable
	{
		/// <summary>
		/// xUnit builds one instance per test, so each test gets its own folder, released in
		/// Dispose.
		/// </summary>
		private readonly TempDataFolder _folder = new TempDataFolder();

		public KanaKeyboardTests()
		{
			InputScene.Reset();
			CancelableActionStack.Instance.Clear();
			// Off by default here; only the re-tap test turns it on.
			JapaneseOptions.Instance.AllowFlickKeyboardMultiTaping.Value = false;
		}

		public void Dispose()
		{
			CancelableActionStack.Instance.Clear();
			InputScene.Clear();
			// The option is one shared object: left on, it would be seen by the next test.
			JapaneseOptions.Instance.AllowFlickKeyboardMultiTaping.Value = false;
			_folder.Dispose();
		}

		[Fact]
		public void TappingAFlickKeyTypesItsKana()
		{
			var scene = new KanaKeyboardScene();

			KanaKeyboardScene.Tap(scene.Ka);
			// Tapping a different key appends rather than cycling, and the key label stays on its
			// base kana.
			PlayerLoop.RunFrames(2);
			KanaKeyboardScene.Tap(scene.Ha);

			Assert.Equal("かは", scene.Data.Value);
			Assert.Equal("か", KanaKeyboardScene.Label(scene.Ka));
			scene.Destroy();
		}

		[Fact]
		public void QuickRetapsCycleTheKanaOnlyWhenMultiTapingIsAllowed()
		{
			var scene = new KanaKeyboardScene();
			KanaKeyboardScene.Tap(scene.Ka);
			PlayerLoop.RunFrames(5);
			KanaKeyboardScene.Tap(scene.Ka);
			// With multi-tapping off, two quick taps on the same key type the kana twice.
			Assert.Equal("かか", scene.Data.Value);
			KanaKeyboardScene.WaitPastMultiTapWindow();

			JapaneseOptions.Instance.AllowFlickKeyboardMultiTaping.Value = true;
			// The input is cleared so the cycle starts from an empty string.
			scene.Data.SetValue("");
			KanaKeyboardScene.Tap(scene.Ka);
			PlayerLoop.RunFrames(5);
			KanaKeyboardScene.Tap(scene.Ka);
			PlayerLoop.RunFrames(5);
			KanaKeyboardScene.Tap(scene.Ka);
			// Three quick taps cycle through the key's column: か, then き replacing it, then く
			// replacing that, leaving one character.
			Assert.Equal("く", scene.Data.Value);

			// Past the window the next tap starts a new character.
			KanaKeyboardScene.WaitPastMultiTapWindow();
			KanaKeyboardScene.Tap(scene.Ka);
			Assert.Equal("くか", scene.Data.Value);

			// A quick tap on another key types its kana, which a quick tap back on か leaves in place.
			PlayerLoop.RunFrames(5);
			KanaKeyboardScene.Tap(scene.Ha);
			PlayerLoop.RunFrames(5);
			KanaKeyboardScene.Tap(scene.Ka);
			Assert.Equal("くかはか", scene.Data.Value);
			scene.Destroy();
		}

		[Fact]
		public void HoldingAKeyOpensThePopupAndTheSlotReleasedOnTypesItself()
		{
			var scene = new KanaKeyboardScene();
			PointerInput.Hover(scene.Ka.gameObject);
			PointerInput.Press();
			PlayerLoop.RunFrames(5);
			// Five frames after the press is too short a hold, so the popup is still hidden; by
			// twenty frames it is open.
			Assert.False(scene.PopupContent.activeSelf);

			PlayerLoop.RunFrames(15);
			Assert.True(scene.PopupContent.activeSelf);
			// A hold opens with the centre slot, index 0, selected.
			Assert.Equal(0, scene.Kana.MultiKanaKeySelectedIndex.Value);
			// Slot labels follow the scene's slot order of centre, left, up, right, down, so the か
			// column reads か, き, く, け, こ.
			Assert.Equal(new[] { "か", "き", "く", "け", "こ" }, System.Array.ConvertAll(scene.Slots, KanaKeyboardScene.Label));
			// While the popup is open the other keys are off; its slots are not.
			Assert.True(scene.Ha.IsDisabled);
			Assert.True(scene.Dakuten.IsDisabled);
			Assert.False(scene.Slots[2].IsDisabled);

			// Flicking up selects the upper slot; the finger lifts over it.
			PointerInput.DragTo(new Vector2(200f, 320f));
			// From か at (200, 200), the drag to (200, 320) goes 120 units straight up, which picks
			// slot 2.
			Assert.Equal(2, scene.Kana.MultiKanaKeySelectedIndex.Value);
			PointerInput.Hover(scene.Slots[2].gameObject);
			PointerInput.Release();

			Assert.Equal("く", scene.Data.Value);
			Assert.False(scene.PopupContent.activeSelf);
			// After the slot types itself, the popup closes, the selection returns to -1 and the
			// other keys are enabled again.
			Assert.Equal(-1, scene.Kana.MultiKanaKeySelectedIndex.Value);
			Assert.False(scene.Ha.IsDisabled);
			scene.Destroy();
		}

		[Fact]
		public void FlickingOutOfTheKeyPicksTheSlotByDirection()
		{
			var scene = new KanaKeyboardScene();
			PointerInput.Hover(scene.Ha.gameObject);
			PointerInput.Press();
			// Only one frame of hold: here it is the drag out of the key, not the hold time, that
			// opens the popup.
			PlayerLoop.RunFrames(1);

			PointerInput.DragTo(new Vector2(290f, 205f));
			Assert.True(scene.PopupContent.activeSelf);
			// From は at (400, 200), the point (290, 205) is 110 left and 5 up, so the left slot,
			// index 1, is chosen.
			Assert.Equal(1, scene.Kana.MultiKanaKeySelectedIndex.Value);
			PointerInput.DragTo(new Vector2(395f, 110f));
			// Dragging on to (395, 110), 5 left and 90 down of the key, moves the choice to the
			// lower slot, index 4, whose kana is ほ.
			Assert.Equal(4, scene.Kana.MultiKanaKeySelectedIndex.Value);
			PointerInput.Hover(scene.Slots[4].gameObject);
			PointerInput.Release();

			Assert.Equal("ほ", scene.Data.Value);
			scene.Destroy();
		}

		[Fact]
		public void NavigationOpensThePopupWithNoSlotAndAClickedSlotTypes()
		{
			var scene = new KanaKeyboardScene();
			scene.Ka.OverridenNavigationAction();
			Assert.True(scene.PopupContent.activeSelf);
			// Opened through navigation, no slot is selected, so nothing is typed until a slot is
			// clicked; the right slot, index 3, holds け.
			Assert.Equal(-1, scene.Kana.MultiKanaKeySelectedIndex.Value);
			PlayerLoop.RunFrames(1);

			KanaKeyboardScene.Tap(scene.Slots[3]);

			Assert.Equal("け", scene.Data.Value);
			Assert.False(scene.PopupContent.activeSelf);
			scene.Destroy();
		}

		[Fact]
		public void CancelClosesThePopupAndLeavesOtherPendingCancelsAlone()
		{
			var scene = new KanaKeyboardScene();
			var otherCanceled = false;
			// Pushed before the popup opens, so the popup's own cancel entry lies above it on the
			// stack.
			CancelableActionStack.Instance.Add(new CancelableAction(() => otherCanceled = true, "Popup"));
			scene.Ka.OverridenNavigationAction();

			Assert.True(CancelableActionStack.Instance.CancelLastAction());

			Assert.False(scene.PopupContent.activeSelf);
			// The first cancel closes only the popup and types nothing; Value may still be null,
			// hence the fallback to an empty string.
			Assert.Equal("", scene.Data.Value ?? "");
			Assert.False(otherCanceled);
			// The second cancel reaches the entry pushed first.
			Assert.True(CancelableActionStack.Instance.CancelLastAction());
			Assert.True(otherCanceled);
			scene.Destroy();
		}

		[Fact]
		public void ReleasingAFlickLeavesOtherPendingCancelsAlone()
		{
			var scene = new KanaKeyboardScene();
			var otherCanceled = false;
			CancelableActionStack.Instance.Add(new CancelableAction(() => otherCanceled = true, "Popup"));
			PointerInput.Hover(scene.Ka.gameObject);
			PointerInput.Press();
			// A drag 100 units to the right of か selects slot 3, and releasing over it types け.
			PointerInput.DragTo(new Vector2(300f, 200f));
			PointerInput.Hover(scene.Slots[3].gameObject);
			PointerInput.Release();

			Assert.Equal("け", scene.Data.Value);
			// Closing the popup by release must not pop the other entry on the stack.
			Assert.False(otherCanceled);
			scene.Destroy();
		}

		[Fact]
		public void DakutenKeyCyclesTheLastKanaThroughItsVoicedForms()
		{
			var scene = new KanaKeyboardScene();
			KanaKeyboardScene.Tap(scene.Ka);
			KanaKeyboardScene.Tap(scene.Ha);

			// Each dakuten tap replaces only the last kana: は becomes ば, then ぱ, then は again,
			// while the か before it is untouched.
			KanaKeyboardScene.Tap(scene.Dakuten);
			Assert.Equal("かば", scene.Data.Value);
			KanaKeyboardScene.Tap(scene.Dakuten);
			Assert.Equal("かぱ", scene.Data.Value);
			KanaKeyboardScene.Tap(scene.Dakuten);
			Assert.Equal("かは", scene.Data.Value);
			scene.Destroy();
		}

		[Fact]
		public void DakutenKeyLeavesAKanaWithoutVoicedFormsAndAnEmptyInput()
		{
			var scene = new KanaKeyboardScene();
			KanaKeyboardScene.Tap(scene.Dakuten);
			// With nothing typed, the key changes nothing; the value may be null or empty.
			Assert.True(string.IsNullOrEmpty(scene.Data.Value));

			scene.Data.SetValue("あ");
			KanaKeyboardScene.Tap(scene.Dakuten);
			// あ has no voiced forms, so it is left as it is.
			Assert.Equal("あ", scene.Data.Value);
			scene.Destroy();
		}

		[Fact]
		public void SwitchTurnsTheKeysToKatakana()
		{
			var scene = new KanaKeyboardScene();
			// The katakana-only object starts hidden in hiragana mode.
			Assert.False(scene.KatakanaOnly.activeSelf);

			// Setting isOn goes through the toggle's change event, which switches the kana
			// container to katakana; labels and typing follow without a frame being run.
			scene.Switch.isOn = true;

			Assert.True(scene.Kana.IsKatakana.Value);
			Assert.Equal("カ", KanaKeyboardScene.Label(scene.Ka));
			Assert.True(scene.KatakanaOnly.activeSelf);
			KanaKeyboardScene.Tap(scene.Ka);
			Assert.Equal("カ", scene.Data.Value);

			scene.Ha.OverridenNavigationAction();
			// In the navigation-opened popup for は, the left slot, index 1, shows ヒ.
			Assert.Equal("ヒ", KanaKeyboardScene.Label(scene.Slots[1]));
			// The popup is closed through the cancel stack before switching back.
			CancelableActionStack.Instance.CancelLastAction();

			scene.Switch.isOn = false;
			Assert.False(scene.KatakanaOnly.activeSelf);
			Assert.Equal("か", KanaKeyboardScene.Label(scene.Ka));
			scene.Destroy();
		}
	}
}
