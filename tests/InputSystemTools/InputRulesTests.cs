/*
 * Each test starts from a reset input scene with no canvas left and one EventSystem present, and
 * drives input through a plugged fake gamepad or typed keys. Dispose restores the shared option
 * singletons and pause state, and destroys the GameObjects the test created. It then runs one
 * frame so those deferred destroys happen, deletes the temporary data folder and clears the input
 * scene. The slider and resumer components are added by type name through reflection, found in the
 * assembly that holds ButtonControlMapper.
 */
using System.Collections.Generic;
using InputSystemTools;
using InputSystemTools.VirtualMouse;
using InputSystemTools.Views;
using Tests.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

namespace Tests.InputSystemTools
{
	/// <summary>
	/// The rules the input jobs rest on: when the on-screen keyboard is needed, device names, the
	/// action-to-button mapper and the option sliders.
	/// </summary>
	public class InputRulesTests : System.IDisposable
	{
		private readonly TempDataFolder _folder = new TempDataFolder();
		/// <summary>
		/// Dispose destroys every GameObject listed here.
		/// </summary>
		private readonly List<GameObject> _objects = new List<GameObject>();

		public InputRulesTests()
		{
			// xUnit creates a new instance for each test, so this constructor resets the scene
			// before every test.
			InputScene.Reset();
			// Passing true also finds inactive canvases, so nothing left by an earlier test
			// remains.
			foreach (var canvas in Object.FindObjectsOfType<Canvas>(true))
				Object.DestroyImmediate(canvas.gameObject);
			// An EventSystem is created only when none exists, so later tests reuse it instead of
			// stacking more.
			if (EventSystem.current == null)
				new GameObject("EventSystem").AddComponent<EventSystem>();
		}

		public void Dispose()
		{
			// These option singletons outlive the test instance, so the values tests change are
			// put back to their defaults.
			InputOptions.Instance.AlwaysUseVirtualKeyboard.Value = false;
			VirtualMouseOptions.Instance.CursorSpeedMultiplier.Value = 1f;
			global::Tools.GamePauseManager.Instance.ResumeGame();
			foreach (var go in _objects)
				Object.Destroy(go);
			// Object.Destroy is deferred, so one frame is run before the folder and the input
			// scene are cleared.
			PlayerLoop.RunFrames(1);
			_folder.Dispose();
			InputScene.Clear();
		}

		[Fact]
		public void OnScreenKeyboardIsNeededByOptionOrRecentGamepadButNotWithAKeyboard()
		{
			InputOptions.Instance.AlwaysUseVirtualKeyboard.Value = false;
			Assert.True(InputUtils.IsKeyboardEnabled());
			Assert.False(InputUtils.RequireOnScreenKeyboard());

			InputOptions.Instance.AlwaysUseVirtualKeyboard.Value = true;
			Assert.True(InputUtils.RequireOnScreenKeyboard());
			InputOptions.Instance.AlwaysUseVirtualKeyboard.Value = false;

			// One tap makes the gamepad the recently used device, which is enough to require the
			// on-screen keyboard with the option off.
			var gamepad = InputScene.PlugGamepad();
			InputScene.Tap(gamepad.buttonSouth);
			Assert.True(InputUtils.IsGamepadRecentlyUsed());
			Assert.True(InputUtils.RequireOnScreenKeyboard());
			Assert.True(InputUtils.IsGamepadEnabled());
		}

		[Fact]
		public void DeviceLayoutNamesTellGamepadsApart()
		{
			Assert.True(DeviceNames.IsGamepad("XInputControllerWindows"));
			Assert.True(DeviceNames.IsGamepad("DualShock4GamepadHID"));
			Assert.False(DeviceNames.IsGamepad("Keyboard"));
			Assert.False(DeviceNames.IsGamepad("Mouse"));
			// An empty layout name is not a gamepad.
			Assert.False(DeviceNames.IsGamepad(""));
			Assert.True(DeviceNames.IsTouchOrMouse("Touchscreen"));
		}

		[Fact]
		public void ActionClicksItsButtonButNotWhileTypingInAField()
		{
			var actions = InputScene.NewActions();
			var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
			_objects.Add(canvas);
			var buttonObject = VirtualKeyboardScene.Child(canvas, "Jump");
			buttonObject.AddComponent<Image>();
			var button = buttonObject.AddComponent<Button>();
			var mapper = buttonObject.AddComponent<ButtonControlMapper>();
			// The mapper binds the Jump button to the Player/Jump action of the fresh action set.
			SerializedFields.Set(mapper, "_action", InputScene.Ref(actions, "Player/Jump"));
			var clicks = 0;
			button.onClick.AddListener(() => clicks++);
			var fieldObject = VirtualKeyboardScene.Child(canvas, "Name");
			fieldObject.transform.localPosition = new Vector3(0f, 300f, 0f);
			var field = fieldObject.AddComponent<TMP_InputField>();
			// The frames let the new components initialize before any input is sent.
			PlayerLoop.RunFrames(3);

			// Space triggers Player/Jump in this action set, so the button is clicked once.
			VirtualKeyboardScene.Type(Key.Space);
			Assert.Equal(1, clicks);

			EventSystem.current.SetSelectedGameObject(fieldObject);
			Assert.True(InputUtils.IsInputFieldActive());
			// With the text field selected, the same key no longer reaches the button and the
			// count stays at 1.
			VirtualKeyboardScene.Type(Key.Space);
			Assert.Equal(1, clicks);

			// A gamepad press still counts while the field is focused.
			var gamepad = InputScene.PlugGamepad();
			InputScene.Tap(gamepad.buttonSouth);
			Assert.Equal(2, clicks);
			// The selection is cleared because the EventSystem is shared with later tests.
			EventSystem.current.SetSelectedGameObject(null);
		}

		[Fact]
		public void CursorSpeedSliderSetsItsOption()
		{
			var go = new GameObject("Speed", typeof(RectTransform));
			_objects.Add(go);
			// The object is kept inactive until the option holds 0.5, so the slider is initialized
			// from that value when it is activated.
			go.SetActive(false);
			var slider = go.AddComponent<Slider>();
			go.AddComponent(typeof(ButtonControlMapper).Assembly.GetType("InputSystemTools.Views.VirtualMouseCursorSpeedOptionSlider"));
			VirtualMouseOptions.Instance.CursorSpeedMultiplier.Value = 0.5f;
			go.SetActive(true);
			PlayerLoop.RunFrames(1);
			Assert.Equal(0.5f, slider.value);

			// Moving the slider writes the option back one frame later.
			slider.value = 0.8f;
			PlayerLoop.RunFrames(1);

			Assert.Equal(0.8f, VirtualMouseOptions.Instance.CursorSpeedMultiplier.Value);
		}

		[Fact]
		public void AnyKeyResumesTheGameAfterEveryPauseWhileEnabled()
		{
			var go = new GameObject("Resumer");
			_objects.Add(go);
			go.AddComponent(typeof(ButtonControlMapper).Assembly.GetType("InputSystemTools.GameResumerOnAnyKeyboardInput"));
			PlayerLoop.RunFrames(1);

			global::Tools.GamePauseManager.Instance.PauseGame();
			VirtualKeyboardScene.Type(Key.Space);
			Assert.False(global::Tools.GamePauseManager.Instance.IsPaused.Value);

			// A second pause is also undone, so the resumer keeps working after the first resume.
			global::Tools.GamePauseManager.Instance.PauseGame();
			VirtualKeyboardScene.Type(Key.Space);
			Assert.False(global::Tools.GamePauseManager.Instance.IsPaused.Value);
		}
	}
}
