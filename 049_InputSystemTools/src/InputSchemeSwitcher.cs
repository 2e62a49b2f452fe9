/*
 * Chooses the PlayerInput control scheme itself every frame, after Awake turns off PlayerInput's
 * own automatic switching. Start checks that the keyboard/mouse and gamepad schemes exist in the
 * actions asset, disables the component if either is missing, and records whether the optional
 * touch scheme exists. In Auto mode, Update checks touch, then keyboard or mouse, then gamepad.
 * The locked modes force their scheme instead. SwitchTo is only called when the current scheme
 * differs. The mouse travel counter carries state between frames, and every switch resets it.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;

namespace InputSystemTools
{
    [RequireComponent(typeof(PlayerInput))]
    public class InputSchemeSwitcher : MonoBehaviour
    {
        /// <summary>
        /// Auto follows live input; the other two values pin one scheme whichever device is used.
        /// </summary>
        public enum Mode { Auto, KeyboardMouse, Gamepad }

        // --- Thresholds ---
        private const float DpadPressedSqrMagnitude = 0.25f;

        [Tooltip("Auto, or lock the game to one device (useful as a player option).")]
        [SerializeField] private Mode _mode = Mode.Auto;
        public Mode CurrentMode { get => _mode; set => _mode = value; }

        [Header("Control scheme names (exactly as in the Input Actions asset)")]
        [SerializeField] private string _keyboardMouseScheme = "Keyboard&Mouse";
        [SerializeField] private string _gamepadScheme = ControlSchemes.Gamepad;
        [SerializeField] private string _touchScheme = "Touch";

        [Tooltip("How far a stick or trigger must be pushed (0-1) before the gamepad takes control.")]
        [SerializeField, Range(0.2f, 0.9f)] private float _gamepadThreshold = 0.5f;

        [Tooltip("Pixels of continuous mouse movement before the mouse takes control.")]
        [SerializeField] private float _mouseMoveThresholdPixels = 20f;

        private PlayerInput _playerInput;
        private bool _isReady;
        private bool _hasTouchScheme;
        private float _mouseTravelPixels;

        private void Awake()
        {
            _playerInput = GetComponent<PlayerInput>();
            // PlayerInput would otherwise switch schemes on its own, alongside the choices made in
            // Update.
            _playerInput.neverAutoSwitchControlSchemes = true;
        }

        private void Start()
        {
            // Runs after Awake, so _playerInput is set; a missing required scheme disables the
            // component, so Update no longer runs.
            _isReady = SchemeExists(_keyboardMouseScheme) && SchemeExists(_gamepadScheme);
            if (!_isReady)
            {
                enabled = false;
                return;
            }

            // The touch scheme is optional — not every game has one.
            _hasTouchScheme = SchemeExists(_touchScheme, optional: true);
        }

        private void Update()
        {
            // Nothing happens until PlayerInput is active and has a valid user.
            if (!_isReady || !_playerInput.isActiveAndEnabled || !_playerInput.user.valid) return;

            string current = _playerInput.currentControlScheme;
            var keyboard  = Keyboard.current;
            var mouse     = Mouse.current;
            var touch     = Touchscreen.current;

            // Locked to one device: always keep it active.
            if (_mode == Mode.KeyboardMouse)
            {
                // SwitchTo pairs whichever of keyboard and mouse exist; with neither, nothing
                // switches and the check repeats next frame.
                if (current != _keyboardMouseScheme) SwitchTo(_keyboardMouseScheme, keyboard, mouse);
                return;
            }
            if (_mode == Mode.Gamepad)
            {
                // Prefers a gamepad in use right now, else Gamepad.current; with no gamepad
                // connected the scheme stays as it is.
                if (current != _gamepadScheme) SwitchTo(_gamepadScheme, FindUsedGamepad() ?? Gamepad.current);
                return;
            }

            // --- Auto ---
            // Touch is exclusive: while the screen is touched, nothing else may take over.
            if (_hasTouchScheme && touch != null && touch.primaryTouch.press.isPressed)
            {
                // Only the primary touch is tested, and the touch scheme is paired with the
                // touchscreen alone.
                if (current != _touchScheme) SwitchTo(_touchScheme, touch);
                return;
            }

            // Keyboard/mouse: any use takes over.
            if (current != _keyboardMouseScheme && IsKeyboardOrMouseUsed(keyboard, mouse))
            {
                // Because of the && above, mouse travel only accumulates while another scheme is
                // current.
                SwitchTo(_keyboardMouseScheme, keyboard, mouse);
                return;
            }

            // Gamepad: a clear moment only (the joystick could simply be plugged in), and
            // never while the player is steering with the keyboard at the same time.
            if (current != _gamepadScheme)
            {
                var gamepad = FindUsedGamepad();
                // A pressed button-type control of any enabled action, such as a bound key still
                // held, blocks the gamepad takeover for that frame.
                if (gamepad != null && !IsBoundKeyOrButtonHeld())
                {
                    SwitchTo(_gamepadScheme, gamepad);
                }
            }
        }

        // Optional schemes are allowed to be empty/missing (game without a touch mode).
        private bool SchemeExists(string schemeName, bool optional = false)
        {
            // An optional scheme with no name counts as absent; a required one with no name fails
            // through the check below, as does a missing actions asset.
            if (optional && string.IsNullOrEmpty(schemeName)) return false;

            var asset = _playerInput.actions;
            if (asset != null && !string.IsNullOrEmpty(schemeName) &&
                asset.FindControlScheme(schemeName).HasValue)
                return true;
 
            return false;
        }

        /// <summary>Any key at all, or ~20px of continuous mouse travel.</summary>
        private bool IsKeyboardOrMouseUsed(Keyboard keyboard, Mouse mouse)
        {
            // A pressed key returns before the mouse is read, so the travel counter keeps its
            // value.
            if (keyboard != null && keyboard.anyKey.isPressed) return true;
            if (mouse == null) return false;

            if (mouse.leftButton.isPressed || mouse.rightButton.isPressed || mouse.middleButton.isPressed) return true;

            // Continuous travel: tremors stay below the threshold, a deliberate move only takes a few frames.
            float moveDelta = mouse.delta.ReadValue().magnitude;
            // Travel adds up over consecutive moving frames and resets on any still frame. With
            // the default 20 px, deltas of 8, 7 and 6 total 21 and hand control to the mouse,
            // while 8, 7, 0, 6 never pass.
            _mouseTravelPixels = moveDelta > 0f ? _mouseTravelPixels + moveDelta : 0f;
            return _mouseTravelPixels > _mouseMoveThresholdPixels;
        }

        /// <summary>The first connected gamepad pushed past the blip threshold, or null.</summary>
        private Gamepad FindUsedGamepad()
        {
            var gamepads = Gamepad.all;
            // Scans in Gamepad.all order, so with two pads in use the earlier one wins.
            for (int i = 0; i < gamepads.Count; i++)
            {
                if (IsClearlyUsed(gamepads[i])) return gamepads[i];
            }
            return null;
        }

        private bool IsClearlyUsed(Gamepad gamepad)
        {
            float threshold = _gamepadThreshold;
            // Squared lengths avoid a square root. With threshold 0.5 the stick limit is 0.25, so
            // (0.4, 0.4), squared length 0.32, counts as used, while (0.3, 0.3), 0.18, does not.
            float magnitudeSquared = threshold * threshold;

            if (gamepad.leftStick.ReadValue().sqrMagnitude > magnitudeSquared)   return true;
            if (gamepad.rightStick.ReadValue().sqrMagnitude > magnitudeSquared)  return true;
            // The d-pad uses a fixed limit of 0.25, a length of 0.5, whatever _gamepadThreshold
            // is, so any single direction of length 1 passes.
            if (gamepad.dpad.ReadValue().sqrMagnitude > DpadPressedSqrMagnitude) return true;
            // Triggers are single axes, so their value is compared with the threshold directly
            // rather than squared.
            if (gamepad.leftTrigger.ReadValue() > threshold)  return true;
            if (gamepad.rightTrigger.ReadValue() > threshold) return true;
            // Digital buttons count on any press, with no threshold.
            if (gamepad.buttonSouth.isPressed || gamepad.buttonEast.isPressed ||
                gamepad.buttonWest.isPressed  || gamepad.buttonNorth.isPressed) return true;
            if (gamepad.leftShoulder.isPressed  || gamepad.rightShoulder.isPressed) return true;
            if (gamepad.startButton.isPressed   || gamepad.selectButton.isPressed)  return true;
            if (gamepad.leftStickButton.isPressed || gamepad.rightStickButton.isPressed) return true;

            return false;
        }

        /// <summary>Is a key or button bound to an enabled action held right now?</summary>
        private bool IsBoundKeyOrButtonHeld()
        {
            // Start already confirmed the actions asset exists; only enabled maps are scanned, and
            // the first pressed ButtonControl ends the search.
            var maps = _playerInput.actions.actionMaps;
            for (int m = 0; m < maps.Count; m++)
            {
                if (!maps[m].enabled) continue;

                var actions = maps[m].actions;
                for (int a = 0; a < actions.Count; a++)
                {
                    var controls = actions[a].controls;
                    for (int c = 0; c < controls.Count; c++)
                    {
                        if (controls[c] is ButtonControl button && button.isPressed) return true;
                    }
                }
            }
            return false;
        }

        private void SwitchTo(string scheme, InputDevice first, InputDevice second = null)
        {
            // When the first device is missing the second moves up, so a setup without a keyboard
            // still switches with just the mouse.
            if (first == null)
            {
                first = second;
                second = null;
            }
            // With both devices missing no switch happens and the counter is left as it was.
            if (first == null) return;

            if (second == null) _playerInput.SwitchCurrentControlScheme(scheme, first);
            else _playerInput.SwitchCurrentControlScheme(scheme, first, second);
            // Cleared so that movement gathered before this switch cannot trigger a later one.
            _mouseTravelPixels = 0f;
        }
    }
}
