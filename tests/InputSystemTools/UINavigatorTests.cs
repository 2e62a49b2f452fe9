/*
 * Builds a small overlay canvas with four navigation targets and a UINavigator wired to the Submit
 * and Navigate actions of a fresh actions asset, then drives it with simulated keyboard, gamepad
 * and mouse input. Each test starts from the state the constructor leaves, in which Play holds the
 * selection. Each test reads the outcome through Selected, which asks every target for its
 * IsSelected value. Input goes through InputScene and time through PlayerLoop.RunFrames, so each
 * step asserts only after the frames it needs have run. Dispose removes the canvas and the
 * navigator and clears the simulated input.
 */
using System.Collections.Generic;
using InputSystemTools;
using TMPro;
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.UI;
using Xunit;

namespace Tests.InputSystemTools
{
	/// <summary>
	/// UI navigation: the UINavigator of the scene moves the selection between a button, a toggle, a
	/// slider and a dropdown by direction with the navigate action (arrows, d-pad) and confirms with the
	/// submit action (Enter, gamepad south button). Layout, on an overlay canvas:
	///     Play (100,300)      Language (400,300)
	///     Music (100,200)
	///     Volume (100,100)
	/// </summary>
	public class UINavigatorTests : System.IDisposable
	{
		private readonly GameObject _canvas;
		private readonly InputActionAsset _actions;
		private readonly UINavigator _navigator;
		/// <summary>
		/// Names added by the Play button's click listener; the confirm checks expect exactly one
		/// entry for the one submitted press on Play.
		/// </summary>
		private readonly List<string> _clicks = new List<string>();
		private readonly ButtonUINavigationTarget _play;
		private readonly ToggleUINavigationTarget _music;
		private readonly SliderUINavigationTarget _volume;
		private readonly DropdownUINavigationTarget _language;

		public UINavigatorTests()
		{
			InputScene.Reset();
			// The true argument includes inactive objects, so leftovers of earlier tests cannot
			// add a second EventSystem or extra targets to the navigation.
			foreach (var system in Object.FindObjectsOfType<EventSystem>(true))
				Object.DestroyImmediate(system.gameObject);
			foreach (var canvas in Object.FindObjectsOfType<Canvas>(true))
				Object.DestroyImmediate(canvas.gameObject);
			new GameObject("EventSystem").AddComponent<EventSystem>();
			_actions = InputScene.NewActions();

			var navigatorObject = new GameObject("UINavigator");
			// The object stays inactive while the serialized action references are set, because
			// Unity runs Awake and OnEnable only once it becomes active, so the navigator first
			// wakes with both actions in place.
			navigatorObject.SetActive(false);
			_navigator = navigatorObject.AddComponent<UINavigator>();
			SerializedFields.Set(_navigator, "_confirmAction", InputScene.Ref(_actions, "UI/Submit"));
			SerializedFields.Set(_navigator, "_navigationMoveAction", InputScene.Ref(_actions, "UI/Navigate"));
			navigatorObject.SetActive(true);
			// The navigator of the first scene has started when a screen with targets opens.
			PlayerLoop.RunFrames(1);

			_canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
			// Play alone gets priority 1, the others 0, and the tests expect Play to hold the
			// selection right after setup.
			_play = Target<Button, ButtonUINavigationTarget>("Play", new Vector2(100f, 300f), priority: 1);
			_play.GetComponent<Button>().onClick.AddListener(() => _clicks.Add("Play"));
			_music = Target<Toggle, ToggleUINavigationTarget>("Music", new Vector2(100f, 200f));
			_volume = Target<Slider, SliderUINavigationTarget>("Volume", new Vector2(100f, 100f));
			_language = Target<TMP_Dropdown, DropdownUINavigationTarget>("Language", new Vector2(400f, 300f));
			_language.GetComponent<TMP_Dropdown>().options = new List<TMP_Dropdown.OptionData> { new TMP_Dropdown.OptionData("English"), new TMP_Dropdown.OptionData("Français") };
			// These frames let the new targets reach the navigator; the tests assert an initial
			// selection without running any frame of their own.
			PlayerLoop.RunFrames(4);
		}

		/// <summary>
		/// Creates one target under the canvas, 160 by 40 at the given local position. It stays
		/// inactive while the Image, the TSelectable and the TTarget are added and _priority is
		/// set, then is activated so the components wake with their setup done.
		/// </summary>
		private TTarget Target<TSelectable, TTarget>(string name, Vector2 position, int priority = 0)
			where TSelectable : Selectable where TTarget : BaseUINavigationTarget
		{
			var go = new GameObject(name, typeof(RectTransform));
			go.SetActive(false);
			go.transform.SetParent(_canvas.transform, false);
			var rect = (RectTransform)go.transform;
			rect.localPosition = position;
			rect.sizeDelta = new Vector2(160f, 40f);
			go.AddComponent<Image>();
			go.AddComponent<TSelectable>();
			var target = go.AddComponent<TTarget>();
			SerializedFields.Set(target, "_priority", priority);
			go.SetActive(true);
			return target;
		}

		private static void Hit(ButtonControl key)
		{
			// Held for a single frame so the action sees one press, well short of the repeat delay
			// the held-direction test shows; the three frames after the release let the move or
			// confirm land before the caller asserts.
			InputScene.Press(key);
			PlayerLoop.RunFrames(1);
			InputScene.Release(key);
			PlayerLoop.RunFrames(3);
		}

		private IUINavigationTarget Selected()
		{
			// Returns the first selected target in this fixed order, or null when none is
			// selected, as after mouse use.
			foreach (var target in new BaseUINavigationTarget[] { _play, _music, _volume, _language })
				if (target.IsSelected.Value)
					return target;
			return null;
		}

		[Fact]
		public void ArrowsMoveTheSelectionAndEnterConfirmsIt()
		{
			var keyboard = Keyboard.current;
			Assert.True(_navigator.IsEnabled);
			Assert.Same(_play, Selected());

			// Down from Play (100,300) reaches Music (100,200), the nearest target below it in the
			// same column.
			Hit(keyboard[Key.DownArrow]);
			Assert.Same(_music, Selected());
			Hit(keyboard[Key.Enter]);
			Assert.True(_music.GetComponent<Toggle>().isOn);

			Hit(keyboard[Key.DownArrow]);
			Assert.Same(_volume, Selected());
			var before = _volume.GetComponent<Slider>().value;
			// While the slider is selected, a horizontal direction changes its value instead of
			// moving the selection: the value rises by 0.05, compared to three decimals.
			Hit(keyboard[Key.RightArrow]);
			Assert.Same(_volume, Selected());
			Assert.Equal(before + 0.05f, _volume.GetComponent<Slider>().value, 3);

			// Two steps up: Volume to Music, then Music to Play.
			Hit(keyboard[Key.UpArrow]);
			Hit(keyboard[Key.UpArrow]);
			Assert.Same(_play, Selected());
			Hit(keyboard[Key.Enter]);
			Assert.Equal(new[] { "Play" }, _clicks);

			// Language (400,300) is the only target to the right of Play's row.
			Hit(keyboard[Key.RightArrow]);
			Assert.Same(_language, Selected());
			Hit(keyboard[Key.Enter]);
			Assert.True(_language.GetComponent<TMP_Dropdown>().IsExpanded);
		}

		[Fact]
		public void GamepadDpadAndSouthButtonNavigateToo()
		{
			var gamepad = InputScene.PlugGamepad();
			PlayerLoop.RunFrames(1);

			// The d-pad is held right for one frame and then returned to zero, the vector form of
			// Hit.
			InputScene.Push(gamepad.dpad, Vector2.right);
			PlayerLoop.RunFrames(1);
			InputScene.Push(gamepad.dpad, Vector2.zero);
			PlayerLoop.RunFrames(3);
			Assert.Same(_language, Selected());

			InputScene.Push(gamepad.dpad, Vector2.left);
			PlayerLoop.RunFrames(1);
			InputScene.Push(gamepad.dpad, Vector2.zero);
			PlayerLoop.RunFrames(3);
			// Left from Language brings the selection back to Play, and the south button then
			// confirms it as Enter did.
			Hit(gamepad.buttonSouth);

			Assert.Same(_play, Selected());
			Assert.Equal(new[] { "Play" }, _clicks);
		}

		[Fact]
		public void HeldDirectionRepeatsAfterItsDelay()
		{
			var down = Keyboard.current[Key.DownArrow];
			// The key stays down: the first frame moves once to Music, ten more frames are still
			// inside the repeat delay, and by about the twenty-first frame one repeat has moved
			// the selection on to Volume.
			InputScene.Press(down);
			PlayerLoop.RunFrames(1);
			Assert.Same(_music, Selected());
			PlayerLoop.RunFrames(10);
			Assert.Same(_music, Selected());
			PlayerLoop.RunFrames(10);
			InputScene.Release(down);
			PlayerLoop.RunFrames(1);

			Assert.Same(_volume, Selected());
		}

		[Fact]
		public void MouseUseTurnsNavigationOffUntilTheNextDirection()
		{
			// Moving the mouse pointer alone, with no click, turns the navigator off and clears
			// the selection within two frames.
			InputScene.Push(Mouse.current.position, new Vector2(10f, 10f));
			PlayerLoop.RunFrames(2);
			Assert.False(_navigator.IsEnabled);
			Assert.Null(Selected());

			// A single direction press turns it back on and selects a target again.
			Hit(Keyboard.current[Key.DownArrow]);
			Assert.True(_navigator.IsEnabled);
			Assert.NotNull(Selected());
		}

		public void Dispose()
		{
			// Object.Destroy takes effect at the end of the frame; the next test's constructor
			// also destroys any canvas it still finds.
			Object.Destroy(_canvas);
			Object.Destroy(_navigator.gameObject);
			InputScene.Clear();
		}
	}
}
