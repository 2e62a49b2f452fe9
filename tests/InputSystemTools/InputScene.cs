/*
 * Builds the input fixtures the tests share. These are an actions asset with Keyboard&Mouse,
 * Gamepad and Touch schemes and Player and UI maps, a PlayerInput object with its scheme switcher
 * and variable setter, and a control text library filled through private serialized fields. Input
 * is fed through InputState.Change on device controls. Reset and Clear remove player inputs, event
 * systems and canvases and reset the devices between tests. NewPlayerInput runs a frame before
 * returning, so callers get components that have already run once.
 */
using System;
using System.Linq;
using InputSystemTools;
using Tools;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.LowLevel;

namespace Tests.InputSystemTools
{
	/// <summary>
	/// What the game's input assets and first scene hold: the actions asset with its three control
	/// schemes and maps, the PlayerInput object with its scheme switcher, the control library; and the
	/// hands of the player on the devices (InputState.Change, as a device's state event).
	/// </summary>
	internal static class InputScene
	{
		/// <summary>
		/// Tests compare PlayerInput's current scheme with these names, and each binding carries
		/// one of them as its group.
		/// </summary>
		public const string KeyboardMouse = "Keyboard&Mouse";
		public const string Gamepad = "Gamepad";
		public const string Touch = "Touch";

		public static InputActionAsset NewActions()
		{
			var asset = ScriptableObject.CreateInstance<InputActionAsset>();
			asset.AddControlScheme(KeyboardMouse).WithRequiredDevice("<Keyboard>").WithRequiredDevice("<Mouse>");
			asset.AddControlScheme(Gamepad).WithRequiredDevice("<Gamepad>");
			asset.AddControlScheme(Touch).WithRequiredDevice("<Touchscreen>");

			var player = asset.AddActionMap("Player");
			// Each button action lists its keyboard binding first and its gamepad binding second,
			// so bindings[0] and bindings[1] are those, as RebindingTests reads them. Interact and
			// UI/Delete share buttonWest; Jump and UI/Submit share buttonSouth.
			player.AddAction("Interact", InputActionType.Button, "<Keyboard>/e", KeyboardMouse).AddBinding("<Gamepad>/buttonWest", Gamepad);
			player.AddAction("Jump", InputActionType.Button, "<Keyboard>/space", KeyboardMouse).AddBinding("<Gamepad>/buttonSouth", Gamepad);
			// Move's composite entry is binding 0, its Up/Down/Left/Right parts are 1 to 4, and
			// the left stick is added after them.
			player.AddAction("Move", InputActionType.Value, expectedControlType: "Vector2")
				.AddCompositeBinding("2DVector", "WASD")
				.With("Up", "<Keyboard>/w", KeyboardMouse).With("Down", "<Keyboard>/s", KeyboardMouse)
				.With("Left", "<Keyboard>/a", KeyboardMouse).With("Right", "<Keyboard>/d", KeyboardMouse);
			player.FindAction("Move").AddBinding("<Gamepad>/leftStick", Gamepad);

			var ui = asset.AddActionMap("UI");
			ui.AddAction("Navigate", InputActionType.Value, expectedControlType: "Vector2")
				.AddCompositeBinding("2DVector", "Arrows")
				.With("Up", "<Keyboard>/upArrow", KeyboardMouse).With("Down", "<Keyboard>/downArrow", KeyboardMouse)
				.With("Left", "<Keyboard>/leftArrow", KeyboardMouse).With("Right", "<Keyboard>/rightArrow", KeyboardMouse);
			// Navigate ends with two gamepad bindings, the dpad and then the left stick.
			ui.FindAction("Navigate").AddBinding("<Gamepad>/dpad", Gamepad).AddBinding("<Gamepad>/leftStick", Gamepad);
			ui.AddAction("Submit", InputActionType.Button, "<Keyboard>/enter", KeyboardMouse).AddBinding("<Gamepad>/buttonSouth", Gamepad);
			ui.AddAction("Cancel", InputActionType.Button, "<Keyboard>/escape", KeyboardMouse).AddBinding("<Gamepad>/buttonEast", Gamepad);
			ui.AddAction("Delete", InputActionType.Button, "<Keyboard>/backspace", KeyboardMouse).AddBinding("<Gamepad>/buttonWest", Gamepad);
			ui.AddAction("Click", InputActionType.Button, "<Mouse>/leftButton", KeyboardMouse).AddBinding("<Gamepad>/rightTrigger", Gamepad);
			// The only binding is on the gamepad right stick, which ControlHintViewsTests pushes
			// to make the gamepad current.
			ui.AddAction("VirtualMouseMove", InputActionType.Value, "<Gamepad>/rightStick", Gamepad, "Vector2");
			return asset;
		}

		/// <summary>
		/// The path has the form "Map/Action", e.g. "Player/Interact".
		/// </summary>
		public static InputActionReference Ref(InputActionAsset asset, string path) => InputActionReference.Create(asset.FindAction(path));

		/// The PlayerInput object of the first scene: actions asset, default scheme, the scheme switcher
		/// and the variable the views read it from.
		public static (PlayerInput input, InputSchemeSwitcher switcher, PlayerInputVariable variable) NewPlayerInput(InputActionAsset asset)
		{
			var go = new GameObject("PlayerInput");
			// Inactive while the fields are set, so PlayerInput and the switcher enable with the
			// asset and the default scheme already in place.
			go.SetActive(false);
			var input = go.AddComponent<PlayerInput>();
			SerializedFields.Set(input, "m_Actions", asset);
			SerializedFields.Set(input, "m_DefaultControlScheme", KeyboardMouse);
			var switcher = go.AddComponent<InputSchemeSwitcher>();
			// Only the touch scheme name is set here; the test without a Gamepad scheme shows the
			// switcher disabling itself.
			SerializedFields.Set(switcher, "_touchScheme", Touch);
			var variable = ScriptableObject.CreateInstance<PlayerInputVariable>();
			var setter = go.AddComponent<PlayerInputVariableSetter>();
			SerializedFields.Set(setter, "_variable", variable);
			go.SetActive(true);
			// One frame runs before returning, and the tests then find the variable holding a
			// value.
			PlayerLoop.RunFrames(1);
			return (input, switcher, variable);
		}

		/// The control library asset: native names to game texts, the Xbox glyph sprites, the press and
		/// click templates.
		public static InputTextLibrary NewLibrary(params (string native, string text)[] names)
		{
			var library = ScriptableObject.CreateInstance<InputTextLibrary>();
			// PairPathText and EmojiData are nested types looked up with the NonPublic flag and
			// created with non-public constructors allowed.
			var pairType = typeof(InputTextLibrary).GetNestedType("PairPathText", System.Reflection.BindingFlags.NonPublic);
			// One element per name pair; with no pairs the library is empty and native display
			// names are used unchanged.
			var pairs = Array.CreateInstance(pairType, names.Length);
			for (var i = 0; i < names.Length; i++)
			{
				var pair = Activator.CreateInstance(pairType, true);
				SerializedFields.Set(pair, "NativeText", names[i].native);
				SerializedFields.Set(pair, "Text", GameText.FromText(names[i].text));
				pairs.SetValue(pair, i);
			}
			SerializedFields.Set(library, "_library", pairs);

			var sprites = ScriptableObject.CreateInstance<TMP_SpriteAsset>();
			// Only these four sprite names exist: the gamepad glyphs of buttonSouth, buttonWest,
			// buttonEast and rightTrigger.
			foreach (var name in new[] { "Xbox_buttonSouth", "Xbox_buttonWest", "Xbox_buttonEast", "Xbox_rightTrigger" })
				sprites.spriteCharacterTable.Add(new TMP_SpriteCharacter(name));
			var emojiType = typeof(InputTextLibrary).GetNestedType("EmojiData", System.Reflection.BindingFlags.NonPublic);
			var emoji = Activator.CreateInstance(emojiType, true);
			// Prefix and control name form the sprite name: "Xbox" and buttonWest give
			// Xbox_buttonWest.
			SerializedFields.Set(emoji, "Prefix", "Xbox");
			SerializedFields.Set(emoji, "SpriteAsset", sprites);
			var emojis = Array.CreateInstance(emojiType, 1);
			emojis.SetValue(emoji, 0);
			SerializedFields.Set(library, "_emojis", emojis);

			SerializedFields.Set(library, "_clickText", GameText.FromText("Click"));
			// #VALUE is replaced by the binding text, so "Press #VALUE" with "[Espace]" gives
			// "Press [Espace]".
			SerializedFields.Set(library, "_pressText", GameText.FromText("Press #VALUE"));
			SerializedFields.Set(library, "_clickHereOrPressText", GameText.FromText("Click here or #VALUE"));
			return library;
		}

		public static Gamepad PlugGamepad() => InputSystem.Connect<Gamepad>();

		/// <summary>
		/// Writes the control's state directly, with 1 for pressed and 0 for released.
		/// </summary>
		public static void Press(ButtonControl button) => InputState.Change(button, 1f);

		public static void Release(ButtonControl button) => InputState.Change(button, 0f);

		/// <summary>
		/// Both state changes happen before any frame runs.
		/// </summary>
		public static void Tap(ButtonControl button)
		{
			Press(button);
			Release(button);
		}

		public static void Push(Vector2Control stick, Vector2 value) => InputState.Change(stick, value);

		/// What a test leaves when it ends: no event system, canvas or player input for the next tests, and
		/// the desktop player's devices.
		public static void Clear()
		{
			// One frame first, so objects the test removed with Object.Destroy are gone before the
			// searches.
			PlayerLoop.RunFrames(1);
			// Passing true also finds inactive objects; the null check skips any already destroyed
			// earlier in the loop, such as one under a destroyed parent.
			foreach (var system in UnityEngine.Object.FindObjectsOfType<UnityEngine.EventSystems.EventSystem>(true))
				if (system != null)
					UnityEngine.Object.DestroyImmediate(system.gameObject);
			foreach (var canvas in UnityEngine.Object.FindObjectsOfType<Canvas>(true))
				if (canvas != null)
					UnityEngine.Object.DestroyImmediate(canvas.gameObject);
			Reset();
		}

		/// Back to a desktop player's devices, actions of other tests switched off.
		public static void Reset()
		{
			// Includes inactive PlayerInput objects, then resets every device's state through
			// InputSystem.ResetDevices.
			foreach (var input in UnityEngine.Object.FindObjectsOfType<PlayerInput>(true))
				UnityEngine.Object.DestroyImmediate(input.gameObject);
			InputSystem.ResetDevices();
		}
	}
}
