/*
 * Builds the on-screen keyboard prefab in code, registers it under a Resources path, and drives a
 * TMP input field that carries the opener component. RegisterPrefab gives one UIScreen to the
 * content's opener, the displayer and the closer, and the keyboard content starts inactive. The
 * test sets the shared AlwaysUseVirtualKeyboard option, and finally turns it off again and closes
 * any keyboard still open.
 */
using System.Collections.Generic;
using InputSystemTools;
using InputSystemTools.VirtualKeyboards;
using Tests.Tools;
using TMPro;
using UIFlow;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

namespace Tests.InputSystemTools
{
	/// <summary>
	/// The pop-up on-screen keyboard: the Resources prefab "Singletons/OnScreenVirtualKeyboard" (its
	/// keyboard in a content shown as a UI screen, the screen closer of 039) opens for a selected text
	/// field when the option asks for it, types into the field and closes on submit.
	/// </summary>
	public class OnScreenKeyboardTests : System.IDisposable
	{
		public OnScreenKeyboardTests() => InputScene.Reset();

		public void Dispose() => InputScene.Clear();

		internal static void RegisterPrefab(InputActionAsset actions)
		{
			// The same screen asset, with its layer and stack, goes to the content's opener, the
			// displayer and the closer.
			var layer = ScriptableObject.CreateInstance<UIScreenLayer>();
			var stack = ScriptableObject.CreateInstance<UIScreenStack>();
			var screen = ScriptableObject.CreateInstance<UIScreen>();
			SerializedFields.Set(screen, "_layer", layer);
			SerializedFields.Set(screen, "_stack", stack);

			var root = Prefabs.Create("OnScreenVirtualKeyboard");
			var content = VirtualKeyboardScene.Child(root, "Content");
			// The content starts inactive, so the keyboard is hidden until it is opened.
			content.SetActive(false);
			SerializedFields.Set(content.AddComponent<ScreenOpenerOnEnable>(), "_screen", screen);
			var background = VirtualKeyboardScene.Child(content, "Background");
			var keyboard = VirtualKeyboardScene.Child(content, "Keyboard");
			var data = keyboard.AddComponent<VirtualKeyboardInputData>();
			keyboard.AddComponent<VirtualKeyboard>();
			var modes = keyboard.AddComponent<VirtualKeyboardModeSwitcher>();
			// Only two character keys exist, h and i, each with a TMP label child.
			foreach (var c in "hi")
			{
				var key = VirtualKeyboardScene.Child(keyboard, "Key " + c).AddComponent<KeyboardCharKey>();
				SerializedFields.Set(key, "_c", c);
				VirtualKeyboardScene.Child(key.gameObject, "Label").AddComponent<TextMeshProUGUI>();
			}
			var validate = VirtualKeyboardScene.Child(keyboard, "Validate").AddComponent<KeyboardValidateKey>();
			// UI/Submit is bound to Enter on the keyboard, which the test types to submit the
			// field.
			SerializedFields.Set(validate, "_validateInput", InputScene.Ref(actions, "UI/Submit"));
			SerializedFields.Set(validate, "_isOnScreenKeyboardInput", true);

			var onScreen = root.AddComponent<OnScreenVirtualKeyboard>();
			SerializedFields.Set(onScreen, "_input", data);
			SerializedFields.Set(onScreen, "_modeSwitcher", modes);
			SerializedFields.Set(onScreen, "_content", content);
			SerializedFields.Set(onScreen, "_background", background);
			var displayer = root.AddComponent<UIScreenDisplayer>();
			SerializedFields.Set(displayer, "_screen", screen);
			SerializedFields.Set(displayer, "_content", content);
			// The displayer gets an empty animator array.
			SerializedFields.Set(displayer, "_animators", new global::UITools.Animation.BasicReversedAnimator[0]);
			// The closer type is resolved by its full name from UIScreen's assembly and given the
			// same screen.
			var closer = root.AddComponent(typeof(UIScreen).Assembly.GetType("UIFlow.OnScreenVirtualKeyboardScreenCloser"));
			SerializedFields.Set(closer, "_keyboardScreen", screen);
			Resources.Register("Singletons/OnScreenVirtualKeyboard", root);
		}

		[Fact]
		public void OpensForTheSelectedFieldTypesIntoItAndClosesOnSubmit()
		{
			using var folder = new TempDataFolder();
			// Selection through EventSystem.current needs one; it is created only if none exists.
			if (EventSystem.current == null)
				new GameObject("EventSystem").AddComponent<EventSystem>();
			var actions = InputScene.NewActions();
			// The prefab is registered before the field exists and before it is selected.
			RegisterPrefab(actions);
			var fieldObject = new GameObject("Answer", typeof(RectTransform));
			fieldObject.SetActive(false);
			var field = fieldObject.AddComponent<TMP_InputField>();
			// The keyboard takes this limit of 5 as its CharLimit.
			field.characterLimit = 5;
			fieldObject.AddComponent<OnScreenVirtualKeyboardOpenerFromInputField>();
			fieldObject.SetActive(true);
			var submitted = new List<string>();
			field.onSubmit.AddListener(submitted.Add);
			PlayerLoop.RunFrames(1);

			// Without the option (and with a keyboard), selecting the field opens nothing.
			InputOptions.Instance.AlwaysUseVirtualKeyboard.Value = false;
			// With the option off and a keyboard present, selecting the field activates the field
			// itself and opens no on-screen keyboard.
			EventSystem.current.SetSelectedGameObject(fieldObject);
			PlayerLoop.RunFrames(3);
			Assert.False(InputUtils.IsOnScreenKeyboardActive());
			Assert.True(InputUtils.IsInputFieldActive());
			// Deselected and deactivated, so the next selection activates the field afresh.
			EventSystem.current.SetSelectedGameObject(null);
			field.DeactivateInputField();

			InputOptions.Instance.AlwaysUseVirtualKeyboard.Value = true;
			try
			{
				// The starting text "o" is copied into the keyboard, and key clicks append to it.
				field.text = "o";
				EventSystem.current.SetSelectedGameObject(fieldObject);
				PlayerLoop.RunFrames(3);

				var keyboard = OnScreenVirtualKeyboard.Instance;
				Assert.True(keyboard.Active);
				Assert.True(InputUtils.IsOnScreenKeyboardActive());
				// Opening the keyboard clears the event system selection, and the keyboard takes
				// over the field's limit and text.
				Assert.Null(EventSystem.current.currentSelectedGameObject);
				Assert.Equal(5, keyboard.VirtualKeyboard.CharLimit.Value);
				Assert.Equal("o", keyboard.VirtualKeyboard.Value);

				var keys = keyboard.GetComponentsInChildren<KeyboardCharKey>();
				// Clicking h and then i appends to "o", so the field reads "ohi" without a frame
				// being run.
				PointerInput.Click(System.Array.Find(keys, k => k.Value == 'h').gameObject);
				PointerInput.Click(System.Array.Find(keys, k => k.Value == 'i').gameObject);
				Assert.Equal("ohi", field.text);

				// Enter drives UI/Submit on the Validate key: the field submits "ohi" once and the
				// keyboard closes.
				VirtualKeyboardScene.Type(Key.Enter);
				PlayerLoop.RunFrames(3);

				Assert.Equal(new[] { "ohi" }, submitted);
				Assert.False(keyboard.Active);
				Assert.False(InputUtils.IsOnScreenKeyboardActive());
			}
			finally
			{
				// Runs even when an assert fails, restoring the shared option and closing the
				// singleton so later tests see no keyboard.
				InputOptions.Instance.AlwaysUseVirtualKeyboard.Value = false;
				if (OnScreenVirtualKeyboard.Instance != null)
					OnScreenVirtualKeyboard.Instance.Close();
				Object.Destroy(fieldObject);
				PlayerLoop.RunFrames(1);
			}
		}
	}
}
