/*
 * Builds a HUD in code: a hint content holding an InputActionHolder for Interact, a label with a
 * text view, and a toggle for the keyboard-hints option. It then drives the HUD with pointer
 * clicks and gamepad input. The HUD stays inactive until every serialized field is set, so its
 * components enable with their references already in place. Dispose turns the shared option off
 * and clears devices and player inputs, so later tests start on the keyboard scheme.
 */
using InputSystemTools;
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
	/// The hint views: a prompt under an action (IControlMapper) shows the action's binding for the
	/// current scheme and changes with it; the hint container shows on the gamepad scheme, or on
	/// keyboard when the "display keyboard hints" option (its toggle) is on.
	/// </summary>
	public class ControlHintViewsTests : System.IDisposable
	{
		/// <summary>
		/// Dispose disposes this folder only after the HUD is destroyed and one frame has run.
		/// </summary>
		private readonly TempDataFolder _folder = new TempDataFolder();
		private GameObject _hud;

		public ControlHintViewsTests()
		{
			// Destroys leftover PlayerInput objects and resets the devices, so each test starts on
			// the keyboard scheme.
			InputScene.Reset();
			// Pointer clicks need an EventSystem, and one is created only when no earlier test
			// left one behind.
			if (EventSystem.current == null)
				new GameObject("EventSystem").AddComponent<EventSystem>();
		}

		public void Dispose()
		{
			// InputOptions.Instance is shared by every test, so the option goes back to off before
			// the next test reads it.
			InputOptions.Instance.DisplayKeyboardHints.Value = false;
			if (_hud != null)
				Object.Destroy(_hud);
			// Object.Destroy is deferred, and this frame lets it take effect before the folder and
			// the scene are cleared.
			PlayerLoop.RunFrames(1);
			_folder.Dispose();
			InputScene.Clear();
		}

		[Fact]
		public void HintFollowsTheSchemeAndTheContainerTheOption()
		{
			var actions = InputScene.NewActions();
			var (_, _, variable) = InputScene.NewPlayerInput(actions);
			var library = InputScene.NewLibrary(("E", "E key"));
			var interact = ScriptableObject.CreateInstance<InputActionData>();
			SerializedFields.Set(interact, "_action", InputScene.Ref(actions, "Player/Interact"));
			// The option starts off, so on the keyboard scheme the hint container must be hidden.
			InputOptions.Instance.DisplayKeyboardHints.Value = false;

			_hud = new GameObject("Hud", typeof(RectTransform));
			// Kept inactive while components are added and fields set, so each component enables
			// with its references already set.
			_hud.SetActive(false);
			var displayer = _hud.AddComponent<ControlHintDisplayer>();
			var content = VirtualKeyboardScene.Child(_hud, "Hint");
			SerializedFields.Set(displayer, "_content", content);
			SerializedFields.Set(displayer, "_playerInput", variable);
			SerializedFields.Set(content.AddComponent<InputActionHolder>(), "_action", interact);
			var label = VirtualKeyboardScene.Child(content, "Label");
			var text = label.AddComponent<TextMeshProUGUI>();
			// The text view type is resolved by its full name from ControlHintDisplayer's
			// assembly.
			var hint = label.AddComponent(typeof(ControlHintDisplayer).Assembly.GetType("InputSystemTools.Views.ControlHintTextView"));
			SerializedFields.Set(hint, "_textLibrary", library);
			SerializedFields.Set(hint, "_playerInput", variable);
			// With this flag on, the keyboard text is wrapped in brackets, giving "[E key]" from
			// the library pair ("E", "E key").
			SerializedFields.Set(hint, "_displayBrakets", true);
			var toggleObject = VirtualKeyboardScene.Child(_hud, "HintsOption");
			var toggle = toggleObject.AddComponent<Toggle>();
			toggleObject.AddComponent(typeof(ControlHintDisplayer).Assembly.GetType("InputSystemTools.Views.DisplayKeyboardHintOptionToggle"));
			_hud.SetActive(true);
			PlayerLoop.RunFrames(1);

			// The scheme is keyboard and the option is off, so the container is hidden.
			Assert.False(content.activeSelf);
			// The click turns the option on, which shows the container on keyboard as well.
			PointerInput.Click(toggleObject);
			PlayerLoop.RunFrames(1);
			Assert.True(InputOptions.Instance.DisplayKeyboardHints.Value);
			Assert.True(toggle.isOn);
			Assert.True(content.activeSelf);
			Assert.Equal("[E key]", text.text);

			var gamepad = InputScene.PlugGamepad();
			// The right stick is bound only to UI/VirtualMouseMove in the Gamepad scheme, and
			// pushing it makes the gamepad the current device.
			InputScene.Push(gamepad.rightStick, new Vector2(0.8f, 0f));
			PlayerLoop.RunFrames(2);
			InputScene.Push(gamepad.rightStick, Vector2.zero);
			// On gamepad, the text is the sprite tag for Interact's buttonWest binding, without
			// brackets.
			Assert.Equal("<sprite name=Xbox_buttonWest>", text.text);

			// Turning the option off again leaves the container shown, because the scheme is now
			// Gamepad.
			PointerInput.Click(toggleObject);
			PlayerLoop.RunFrames(1);
			Assert.False(InputOptions.Instance.DisplayKeyboardHints.Value);
			Assert.True(content.activeSelf);
		}
	}
}
