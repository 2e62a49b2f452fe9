/*
 * Assembles a virtual keyboard in code: one root holds the input data, the keyboard and the mode
 * switcher, with child objects for the keys, the two mode panels and two text views bound to the
 * data. The root stays inactive until every serialized field is set, and then eight frames run
 * before the constructor returns. Tests reach the parts through the public fields. Key finds
 * character keys, Click presses them on screen, and Type presses keys on the physical keyboard.
 * Destroy tears the root down.
 */
using InputSystemTools;
using InputSystemTools.VirtualKeyboards;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Tests.InputSystemTools
{
	/// <summary>
	/// The in-game virtual keyboard as its prefab holds it: the typed data, the keyboard with its
	/// letter keys (a, b, c, e), delete, space, validate, caps lock and a mode key, the two mode panels
	/// and the views of the typed text; the delete and validate keys use the UI actions of the actions
	/// asset.
	/// </summary>
	internal sealed class VirtualKeyboardScene
	{
		public readonly GameObject Root;
		public readonly VirtualKeyboardInputData Data;
		public readonly VirtualKeyboard Keyboard;
		public readonly VirtualKeyboardModeSwitcher Modes;
		/// <summary>
		/// Two bare mode assets; each panel view and the mode key refer to one of them, and the
		/// switcher starts on Letters.
		/// </summary>
		public readonly KeyboardMode Letters;
		public readonly KeyboardMode Numbers;
		public readonly GameObject LettersPanel;
		public readonly GameObject NumbersPanel;
		public readonly KeyboardDelKey Delete;
		public readonly KeyboardSpaceKey Space;
		public readonly KeyboardValidateKey Validate;
		public readonly KeyboardCapLockKey CapsLock;
		public readonly TMP_Text TypedText;
		public readonly TMP_Text PlaceHolderText;
		public readonly InputActionAsset Actions;

		/// <summary>
		/// trim sets _alwaysTrimInput; an EventSystem is made only when none is current, so scenes
		/// built one after another share one.
		/// </summary>
		public VirtualKeyboardScene(bool trim = false)
		{
			if (EventSystem.current == null)
				new GameObject("EventSystem").AddComponent<EventSystem>();
			Actions = InputScene.NewActions();
			Letters = ScriptableObject.CreateInstance<KeyboardMode>();
			Numbers = ScriptableObject.CreateInstance<KeyboardMode>();

			Root = new GameObject("VirtualKeyboard", typeof(RectTransform));
			Root.SetActive(false);
			Data = Root.AddComponent<VirtualKeyboardInputData>();
			// Physical keyboard support is on so that Type reaches the data as well as on-screen
			// clicks do.
			SerializedFields.Set(Data, "_allowPhysicalKeyboardSupport", true);
			SerializedFields.Set(Data, "_alwaysTrimInput", trim);
			Keyboard = Root.AddComponent<VirtualKeyboard>();
			Modes = Root.AddComponent<VirtualKeyboardModeSwitcher>();
			SerializedFields.Set(Modes, "_initMode", Letters);

			LettersPanel = Child(Root, "Letters");
			// Letter keys a, b, c and e, each with a label child.
			foreach (var c in "abce")
			{
				var key = Child(LettersPanel, "Key " + c).AddComponent<KeyboardCharKey>();
				SerializedFields.Set(key, "_c", c);
				Child(key.gameObject, "Label").AddComponent<TextMeshProUGUI>();
			}
			NumbersPanel = Child(Root, "Numbers");
			var one = Child(NumbersPanel, "Key 1").AddComponent<KeyboardCharKey>();
			SerializedFields.Set(one, "_c", '1');
			// The 1 key opts out of physical-keyboard mapping; the mode test expects Digit1 to
			// type nothing while a click on this key types it.
			SerializedFields.Set(one, "_preventKeyboardMapping", true);
			Child(one.gameObject, "Label").AddComponent<TextMeshProUGUI>();
			Panel("LettersView", LettersPanel, Letters);
			Panel("NumbersView", NumbersPanel, Numbers);

			Delete = Child(Root, "Delete").AddComponent<KeyboardDelKey>();
			SerializedFields.Set(Delete, "_deleteInput", InputScene.Ref(Actions, "UI/Delete"));
			Space = Child(Root, "Space").AddComponent<KeyboardSpaceKey>();
			Validate = Child(Root, "Validate").AddComponent<KeyboardValidateKey>();
			SerializedFields.Set(Validate, "_validateInput", InputScene.Ref(Actions, "UI/Submit"));
			var caps = Child(Root, "CapsLock");
			caps.AddComponent<Toggle>();
			CapsLock = caps.AddComponent<KeyboardCapLockKey>();
			// Caps lock is given the letters panel as its key container; the caps test shows the
			// keys there changing case.
			SerializedFields.Set(CapsLock, "_keyContainer", LettersPanel);
			var modeKey = Child(Root, "ToNumbers");
			modeKey.AddComponent<Button>();
			// The mode key's type is looked up by full name in the library's assembly and added
			// next to a Button; its _keyboardMode points at Numbers.
			var switchKey = modeKey.AddComponent(typeof(VirtualKeyboard).Assembly.GetType("InputSystemTools.VirtualKeyboards.KeyboardSwitchModeKey"));
			SerializedFields.Set(switchKey, "_keyboardMode", Numbers);

			var typed = Child(Root, "Typed");
			TypedText = typed.AddComponent<TextMeshProUGUI>();
			SerializedFields.Set(typed.AddComponent<VirtualKeyboardInputDataView>(), "_data", Data);
			var placeHolder = Child(Root, "PlaceHolder");
			PlaceHolderText = placeHolder.AddComponent<TextMeshProUGUI>();
			// The placeholder view, found by name the same way, reads the same data; the validate
			// test shows it marking the slots left up to the char limit.
			var placeHolderView = placeHolder.AddComponent(typeof(VirtualKeyboardInputDataView).Assembly.GetType("InputSystemTools.VirtualKeyboards.VirtualKeyboardInputWithPlaceHolderView"));
			SerializedFields.Set(placeHolderView, "_inputData", Data);

			Root.SetActive(true);
			// The delete key ignores a press within 0.2 s of the last one (of the start, at first).
			PlayerLoop.RunFrames(8);
		}

		/// <summary>
		/// Adds a mode view on a child of the root, tied to a panel's content and its mode; the
		/// mode test shows the current mode's panel active and the other inactive.
		/// </summary>
		private void Panel(string name, GameObject content, KeyboardMode mode)
		{
			var view = Child(Root, name).AddComponent(typeof(VirtualKeyboardInputDataView).Assembly.GetType("InputSystemTools.VirtualKeyboards.VirtualKeyboardModeView"));
			SerializedFields.Set(view, "_content", content);
			SerializedFields.Set(view, "_keyboardMode", mode);
		}

		public static GameObject Child(GameObject parent, string name)
		{
			var child = new GameObject(name, typeof(RectTransform));
			child.transform.SetParent(parent.transform, false);
			return child;
		}

		/// <summary>
		/// Compares the lower-cased key value with c, so a key is found whether caps lock shows it
		/// in upper or lower case; c must itself be lower case or a digit, inactive panels are
		/// searched too, and null comes back when nothing matches.
		/// </summary>
		public KeyboardCharKey Key(char c)
		{
			foreach (var key in Root.GetComponentsInChildren<KeyboardCharKey>(true))
				if (char.ToLowerInvariant(key.Value) == c)
					return key;
			return null;
		}

		public static void Click(Component component) => PointerInput.Click(component.gameObject);

		/// A key of the physical keyboard pressed during one frame, then released.
		public static void Type(Key key)
		{
			InputScene.Press(UnityEngine.InputSystem.Keyboard.current[key]);
			PlayerLoop.RunFrames(1);
			InputScene.Release(UnityEngine.InputSystem.Keyboard.current[key]);
			PlayerLoop.RunFrames(1);
		}

		/// <summary>
		/// Object.Destroy is deferred to the end of the frame, so one frame runs to remove the
		/// keyboard before another scene is built.
		/// </summary>
		public void Destroy()
		{
			Object.Destroy(Root);
			PlayerLoop.RunFrames(1);
		}
	}
}
