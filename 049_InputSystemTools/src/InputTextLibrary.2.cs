/*
 * Turns input actions and controls into localized prompt text. Each lookup first tries a gamepad
 * sprite tag from the configured TextMeshPro sprite assets, picked by the most likely gamepad
 * brand. Failing that, it takes the binding's display string and maps it through a
 * native-to-localized dictionary built from the serialized pairs. Higher-level helpers wrap the
 * result in press or click templates by replacing "#VALUE", and GetClickText appends the
 * virtual-mouse click binding when a virtual mouse exists. The dictionary is rebuilt on enable and
 * on validate, and again lazily whenever it is found empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Tools;
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools
{
    [CreateAssetMenu(menuName = "Scriptables/Input System/Control Library")]
    public class InputTextLibrary : ScriptableObject
    {
        [SerializeField] private PairPathText[] _library;
        [SerializeField] private TextFormatter _inputStyleFormatter;

        [Header("Touch / Click")]
        [SerializeField] private GameText _clickText;
        [SerializeField] private GameText _clickHereOrPressText;
        [SerializeField] private GameText _pressText;
        
        [Header("Emojis")]
        [SerializeField] private EmojiData[] _emojis;

        [Header("Optional")]
        [SerializeField] private InputActionReference _virtualMouseClick;

        private void OnValidate()
        {
            InitLibrary();
        }

        private void OnEnable()
        {
            InitLibrary();
        }

        private void InitLibrary()
        {
            // Rebuilt from scratch each time; when two pairs share a NativeText, the later one
            // wins.
            _libraryDict.Clear();
            foreach (var pair in _library)
            {
                _libraryDict[pair.NativeText] = pair.Text;
            }
        }

        public string GetCurrentClickOrPressedLocalizedInputText(InputAction action, PlayerInput playerInput, bool clickIsAlsoPossible)
        {
            // With neither gamepad nor keyboard enabled, only the click prompt applies.
            if(!InputUtils.IsGamepadEnabled() && !InputUtils.IsKeyboardEnabled())
            {
                return GetClickText(playerInput);
            }

            var text = GetCurrentLocalizedInputText(action, playerInput);
            if(string.IsNullOrEmpty(text))
            {
                return GetClickText(playerInput);
            }

            // Example: an action bound to Space on keyboard gives "Space", which becomes "[Space]"
            // inside the press template; that result then replaces "#VALUE" in the click-or-press
            // template.
            text = GetPressKeyControlText(text);
            // A null playerInput counts as non-gamepad, so the click-or-press template is used.
            if (clickIsAlsoPossible && !playerInput.IsGamepadCurrentControl())
            {
                text = _clickHereOrPressText.Replace("#VALUE", text);
            }

            return text;
        }

        public string LocalizeControl(InputControl inputControl)
        {
            var deviceName = inputControl.device.name;
            var path = inputControl.path;
            // Example: the control path "/Keyboard/space" on device "Keyboard" becomes "space"
            // before the sprite lookup.
            path = path.Replace("/" + deviceName + "/", "");
            var emoji = TryGetEmoji(path, deviceName);
            if (!string.IsNullOrEmpty(emoji))
            {
                return emoji;
            }

            return LocalizeDisplayText(inputControl.displayName);
        }

        public string GetCurrentLocalizedInputText(InputAction action, PlayerInput playerInput, bool displayBrackets = false)
        {
            var path = action.GetCurrentBindingPath(out var device, playerInput);
            // Sprites are tried before display text, so a gamepad binding with a matching sprite
            // never reaches the dictionary.
            var emoji = TryGetEmoji(path, device);
            if (!string.IsNullOrEmpty(emoji))
            {
                return emoji;
            }

            string text = action.GetCurrentBindingDisplayString(playerInput);

            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            text = LocalizeDisplayText(text);

            if (displayBrackets)
            {
                return "[" + text + "]";
            }

            return text;
        }

        public string GetLocalizedInputText(InputAction action, string bindingGroup, bool showOnlyFirst = false, bool displayBrackets = false)
        {
            string text;

            // The sprite lookup happens only for the exact "Gamepad" group.
            if (bindingGroup == "Gamepad")
            {
                var path = action.GetBindingPathFromGroup(bindingGroup, out var device);
                var emoji = TryGetEmoji(path, device);
                if (!string.IsNullOrEmpty(emoji))
                {
                    return emoji;
                }
            }

            text = action.GetBindingFromGroupDisplayString(bindingGroup, showOnlyFirst);

            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            text = LocalizeDisplayText(text);

            if (displayBrackets)
            {
                return "[" + text + "]";
            }

            return text;
        }

        public string GetLocalizedInputText(string fullPath, string bindingGroup, bool displayBrackets = false)
        {
            string text;

            if (bindingGroup == "Gamepad")
            {
                // A raw path has no device to test, so the brand is guessed and the device and
                // dpad checks are skipped.
                var emoji = TryGetEmoji(fullPath, GetMostProbableGamepadType());
                if (!string.IsNullOrEmpty(emoji))
                {
                    return emoji;
                }
            }
            
            text = InputControlPath.ToHumanReadableString(fullPath, InputControlPath.HumanReadableStringOptions.OmitDevice);

            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            text = LocalizeDisplayText(text);

            if (displayBrackets)
            {
                return "[" + text + "]";
            }

            return text;
        }

        public string GetClickText(PlayerInput playerInput)
        {
            // Without a virtual mouse or a configured click action, the plain click text is
            // returned.
            if(InputUtils.HasVirtualMouse() && _virtualMouseClick != null)
            {
                var text = GetCurrentLocalizedInputText(_virtualMouseClick.action, playerInput);
                if (string.IsNullOrEmpty(text))
                {
                    return _clickText;
                }

                // Sprite tags are left bare and plain text is bracketed. With click text "Click"
                // and key "A", the result is "Click (X)", where X is the styled "[A]".
                if (!text.StartsWith("<sprite"))
                {
                    text = "[" + text + "]";
                }
                text = _inputStyleFormatter.Format(text);
                return string.Format("{0} ({1})", _clickText, text);
            }

            return _clickText; 
        }

        private string GetPressKeyControlText(string displayText)
        {
            // Empty text gets no brackets, so the template receives an empty value.
            if (!displayText.StartsWith("<sprite") && !string.IsNullOrEmpty(displayText))
            {
                displayText = "[" + displayText + "]";
            }

            return _pressText.Replace("#VALUE", displayText);
        }

        private string LocalizeDisplayText(string displayText)
        {
            // Covers use before OnEnable has run; with no pairs configured, the dictionary is
            // rebuilt on every call.
            if (_libraryDict.Count == 0)
            {
                InitLibrary();
            }

            // Text with no mapping is returned unchanged.
            if (_libraryDict.TryGetValue(displayText, out var localisedText))
            {
                return localisedText;
            }

            return displayText;
        }

        private string TryGetEmoji(string fullCommandPath, string deviceName)
        {
            // Sprites are sought only for gamepad devices or paths containing "dpad"; otherwise
            // the empty string means no sprite.
            if(!DeviceNames.IsGamepad(deviceName) && !IsGamepadRelatedPath(fullCommandPath))
            {
                return "";
            }
            return TryGetEmoji(fullCommandPath, GetMostProbableGamepadType());
        }

        private bool IsGamepadRelatedPath(string fullCommandPath)
        {
            return fullCommandPath.Contains("dpad");
        }

        private string TryGetEmoji(string fullCommandPath, GamepadType gamepad)
        {

            // Example: prefix "XB" and path "dpad/up" yield the sprite name "XB_dpad_up" and the
            // tag <sprite name=XB_dpad_up>.
            fullCommandPath = fullCommandPath.Replace("/", "_");
            if (string.IsNullOrEmpty(fullCommandPath))
            {
                return null;
            }
            // The first entry for the brand is used; if there is no entry, no sprite is returned.
            var emojiData = _emojis.FirstOrDefault(e => e.GamepadType == gamepad);
            if (emojiData == null)
            {
                return null;
            }
            var spriteName = emojiData.Prefix + "_" + fullCommandPath;
            var emojiIndex = emojiData.SpriteAsset.GetSpriteIndexFromName(spriteName);
            // A negative index means the sprite asset has no sprite of that name.
            if (emojiIndex >= 0)
            {
                return "<sprite name=" + spriteName + ">";
            }
            return null;
        }

        private GamepadType GetMostProbableGamepadType()
        {
            // Brands are checked in the order Xbox, PlayStation, Switch; when none is detected,
            // Xbox sprites are used.
            if (InputUtils.IsXboxGamepadEnabled())
            {
                return GamepadType.Xbox;
            }

            if (InputUtils.IsPlaystationGamepadEnabled())
            {
                return GamepadType.Playstation;
            }

            if (InputUtils.IsSwitchGamepadEnabled())
            {
                return GamepadType.Switch;
            }

            return GamepadType.Xbox;
        }

        /// <summary>
        /// Maps engine display text to localized text; filled only by InitLibrary.
        /// </summary>
        private readonly Dictionary<string, GameText> _libraryDict = new ();

        [Serializable]
        private class PairPathText
        {
            public string NativeText;
            public GameText Text;
        }

        private enum GamepadType
        {
            Xbox,
            Playstation,
            Switch,
        }

        [Serializable]
        private class EmojiData
        {
            public GamepadType GamepadType;
            public string Prefix = "";
            public TMP_SpriteAsset SpriteAsset;
        }
    }
}
