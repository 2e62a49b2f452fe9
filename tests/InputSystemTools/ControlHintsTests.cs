/*
 * Checks the control text library and scheme switching against the asset and PlayerInput that
 * InputScene builds. The first test walks through keyboard, gamepad and keyboard again, reading
 * plain texts and the press and click templates at each step. The other tests cover composite
 * parts and binding groups, mouse travel, a held bound button, and an asset with no gamepad
 * scheme. The constructor and Dispose reset devices and player inputs, so each test starts on the
 * keyboard scheme.
 */
using InputSystemTools;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace Tests.InputSystemTools
{
	/// <summary>
	/// Control hints: the control library shows an action's binding for the current control scheme,
	/// and the scheme follows the device the player uses (InputSchemeSwitcher on the PlayerInput).
	/// </summary>
	public class ControlHintsTests : System.IDisposable
	{
		public ControlHintsTests() => InputScene.Reset();

		public void Dispose() => InputScene.Clear();

		[Fact]
		public void HintShowsTheKeyOnKeyboardAndTheGlyphOnceTheGamepadIsUsed()
		{
			var actions = InputScene.NewActions();
			var (input, _, _) = InputScene.NewPlayerInput(actions);
			var library = InputScene.NewLibrary(("Space", "Espace"));
			var interact = actions.FindAction("Player/Interact");
			var jump = actions.FindAction("Player/Jump");
			var gamepad = InputScene.PlugGamepad();
			// The gamepad is plugged in but not touched, so after one frame the default keyboard
			// scheme is still in effect.
			PlayerLoop.RunFrames(1);

			Assert.Equal(InputScene.KeyboardMouse, input.GetEffectiveControlScheme());
			// The library has no entry for E, so the native name is used; Space maps to "Espace".
			Assert.Equal("E", library.GetCurrentLocalizedInputText(interact, input));
			Assert.Equal("Espace", library.GetCurrentLocalizedInputText(jump, input));
			// With false, only the press template "Press #VALUE" is filled, with the bracketed
			// keyboard text.
			Assert.Equal("Press [Espace]", library.GetCurrentClickOrPressedLocalizedInputText(jump, input, false));

			// A left-stick move makes the gamepad the current device, and the scheme follows
			// within one frame.
			InputScene.Push(gamepad.leftStick, new Vector2(0f, 0.9f));
			PlayerLoop.RunFrames(1);

			Assert.Equal(InputScene.Gamepad, input.GetEffectiveControlScheme());
			Assert.True(input.IsGamepadCurrentControl());
			// Gamepad texts are TMP sprite tags built from the emoji prefix "Xbox" and the control
			// name.
			Assert.Equal("<sprite name=Xbox_buttonWest>", library.GetCurrentLocalizedInputText(interact, input));
			// On gamepad, even true gives only the press template; the click wording is added only
			// on keyboard (see the last assert).
			Assert.Equal("Press <sprite name=Xbox_buttonSouth>", library.GetCurrentClickOrPressedLocalizedInputText(jump, input, true));

			// The stick is zeroed before the key press, so the keyboard is the last device used.
			InputScene.Push(gamepad.leftStick, Vector2.zero);
			InputScene.Press(Keyboard.current[Key.W]);
			PlayerLoop.RunFrames(1);
			InputScene.Release(Keyboard.current[Key.W]);

			Assert.Equal(InputScene.KeyboardMouse, input.GetEffectiveControlScheme());
			// Back on keyboard, true wraps the press text in "Click here or #VALUE".
			Assert.Equal("Click here or Press [E]", library.GetCurrentClickOrPressedLocalizedInputText(interact, input, true));
		}

		[Fact]
		public void CompositePartsAndGroupsGiveTheirOwnBinding()
		{
			var actions = InputScene.NewActions();
			var library = InputScene.NewLibrary();
			var move = actions.FindAction("Player/Move");

			// Part names match regardless of case: "up" and "Right" find the Up and Right parts of
			// the WASD composite.
			Assert.Equal("W", library.GetLocalizedInputText(move, BindingGroups.Keyboard, "up"));
			Assert.Equal("D", library.GetLocalizedInputText(move, BindingGroups.Keyboard, "Right", "WASD"));
			// -1 means no binding was found: the Up part is only in Move's "WASD" composite, not
			// under "Arrows".
			Assert.Equal(-1, move.GetBindingIndex(BindingGroups.Keyboard, "up", "Arrows"));
			// With showOnlyFirst, the composite is taken and its parts are joined with slashes in
			// their declared order: Up, Down, Left, Right.
			Assert.Equal("W/S/A/D", library.GetLocalizedInputText(move, BindingGroups.Keyboard, showOnlyFirst: true));
			Assert.Equal("Left Stick", library.GetLocalizedInputText(move, BindingGroups.Gamepad));
			// A raw path with the flag true gives its display name in brackets, even though the
			// group passed is Keyboard.
			Assert.Equal("[A]", library.GetLocalizedInputText("<Gamepad>/buttonSouth", BindingGroups.Keyboard, true));
		}

		[Fact]
		public void MouseTravelSwitchesBackToKeyboardOnlyPastTheThreshold()
		{
			var actions = InputScene.NewActions();
			var (input, _, _) = InputScene.NewPlayerInput(actions);
			var gamepad = InputScene.PlugGamepad();
			// Start is not bound to any action in NewActions, yet its press and release switch the
			// scheme to Gamepad.
			InputScene.Press(gamepad.startButton);
			PlayerLoop.RunFrames(1);
			InputScene.Release(gamepad.startButton);
			Assert.Equal(InputScene.Gamepad, input.currentControlScheme);

			var mouse = Mouse.current;
			// With the delta held at (8, 0), the scheme is still Gamepad after two frames, and
			// only a third frame switches it back to Keyboard&Mouse.
			InputScene.Push(mouse.delta, new Vector2(8f, 0f));
			PlayerLoop.RunFrames(2);
			Assert.Equal(InputScene.Gamepad, input.currentControlScheme);

			PlayerLoop.RunFrames(1);
			Assert.Equal(InputScene.KeyboardMouse, input.currentControlScheme);
			InputScene.Push(mouse.delta, Vector2.zero);
		}

		[Fact]
		public void HeldBoundGamepadButtonDoesNotTakeControl()
		{
			var actions = InputScene.NewActions();
			var (input, _, _) = InputScene.NewPlayerInput(actions);
			var gamepad = InputScene.PlugGamepad();

			// buttonSouth is bound to Jump and UI/Submit; held from the start for two frames, it
			// still leaves the scheme on Keyboard&Mouse.
			InputScene.Press(gamepad.buttonSouth);
			PlayerLoop.RunFrames(2);

			Assert.Equal(InputScene.KeyboardMouse, input.currentControlScheme);
			InputScene.Release(gamepad.buttonSouth);
		}

		[Fact]
		public void SwitcherWithoutTheGamepadSchemeTurnsItselfOff()
		{
			var actions = ScriptableObject.CreateInstance<InputActionAsset>();
			// The asset has only the keyboard scheme: the switcher disables itself, while the
			// variable still receives a PlayerInput.
			actions.AddControlScheme(InputScene.KeyboardMouse).WithRequiredDevice("<Keyboard>");
			actions.AddActionMap("Player").AddAction("Jump", InputActionType.Button, "<Keyboard>/space", InputScene.KeyboardMouse);

			var (_, switcher, variable) = InputScene.NewPlayerInput(actions);

			Assert.False(switcher.enabled);
			Assert.NotNull(variable.Value);
		}
	}
}
