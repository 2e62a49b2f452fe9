/*
 * Turns input bindings into display strings for UI text. For gamepad controls it prefers a TMP
 * sprite tag built from a per-gamepad prefix when the sprite exists. Otherwise it takes the
 * binding's display text and swaps it through a table of localized texts, optionally adding
 * brackets. Press and click templates wrap the result by replacing `#VALUE`, `#VM_CTRL` and
 * `#VM_CLICK`. The lookup table is rebuilt on enable, on inspector validation, and lazily when
 * empty. The gamepad type is guessed from `InputUtils` checks, with Xbox as the fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Interfaces = Tools.Interfaces;
using Tools;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools
{
    [CreateAssetMenu(menuName = "Scriptables/Input System/Control Library")]
    public class InputTextLibrary : ScriptableObject
    {
        #region Fields

        /// <summary>
        /// Maps raw control display text to localized text; with duplicate keys, the later pair
        /// wins in `InitLibrary`.
        /// </summary>
        [SerializeField] private PairPathText[] _library;
        [SerializeField] private TextFormatter _inputStyleFormatter;
        [Header("Touch / Click")]
        [SerializeField] private GameText _clickText;
        /// <summary>
        /// Template whose `#VALUE` receives the press text when clicking is also possible.
        /// </summary>
        [SerializeField] private GameText _clickHereOrPressText;
        /// <summary>
        /// Template whose `#VALUE` receives the key text, bracketed unless it is a sprite tag.
        /// </summary>
        [SerializeField] private GameText _pressText;
        [Header("Emojis")]
        [SerializeField] private EmojiData[] _emojis;
        
        [Header("Optional")]
        [SerializeField] private InputActionReference _virtualMouseClick;
        [SerializeField] private InputActionReference _virtualMouseMoveRight;
        /// <summary>
        /// Template filled by replacing `#VM_CTRL` with the move text and `#VM_CLICK` with the
        /// click text.
        /// </summary>
        [SerializeField] private GameText _virtualMouseClickText;
        
        private readonly Dictionary<string, GameText> _libraryDict = new Dictionary<string, GameText>();

        #endregion

        #region Unity Events

        private void OnValidate()
        {
            InitLibrary();
        }
        
        private void OnEnable()
        {
            InitLibrary();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Clears and refills the table, so removed pairs do not linger.
        /// </summary>
        private void InitLibrary()
        {
            _libraryDict.Clear();
            foreach (var pair in _library)
                _libraryDict[pair.NativeText] = pair.Text;
        }

        /// <summary>
        /// Returns the string to use to display the given action.
        /// If no gamepad/keyboard are used, will display the touch text.
        /// If a gamepad or keyboard is used, will display the key text, and optionnaly will add the click/touch text to it.
        /// </summary>
        public string GetCurrentClickOrPressedLocalizedInputText(InputAction action, PlayerInput playerInput, bool clickIsAlsoPossible)
        {
            // Key text is looked up only when a gamepad or keyboard is enabled; a null or empty
            // result falls back to the click text.
            string keyDisplayText = null; 
            if (InputUtils.IsGamepadEnabled() || InputUtils.IsKeyboardEnabled())
                keyDisplayText = GetCurrentLocalizedInputText(action, playerInput);
            
            if (string.IsNullOrEmpty(keyDisplayText))
                return GetClickText(playerInput);

            // Example: "Space" becomes "[Space]" inside `_pressText`. If clicking is also possible
            // and the current control is not a gamepad, that string then fills `#VALUE` of
            // `_clickHereOrPressText`.
            keyDisplayText = GetPressKeyControlText(keyDisplayText);
            if (clickIsAlsoPossible && !playerInput.IsGamepadCurrentControl())
                keyDisplayText = _clickHereOrPressText.Replace("#VALUE", keyDisplayText);
            
            return keyDisplayText;
        }

        /// <summary>
        /// Localize the given input control
        /// </summary>
        public string LocalizeControl(InputControl inputControl)
        {
            var deviceName = inputControl.device.name;
            var path = inputControl.path;
            // Example: device "Keyboard" and path "/Keyboard/space" leave "space" for the emoji
            // lookup.
            path = path.Replace("/" + deviceName + "/", "");
            var emoji = TryGetEmoji(path, deviceName);
            if (!string.IsNullOrEmpty(emoji))
                return emoji;
            
            return LocalizeDisplayText(inputControl.displayName);
        }

        /// <summary>
        /// Returns the input text of the current user configuration
        /// </summary>
        public string GetCurrentLocalizedInputText(InputAction action, PlayerInput playerInput, string name = null,
            bool displayBrackets = false)
        {
            // The sprite tag is tried first; the display string is used only when no emoji is
            // found.
            var bindingPath = action.GetCurrentBindingPath(out var deviceName, playerInput, name);
            var emoji = TryGetEmoji(bindingPath, deviceName);
            if (!string.IsNullOrEmpty(emoji))
                return emoji;
            
            var text = action.GetCurrentBindingDisplayString(playerInput, name);
            // Null or empty text is returned unchanged, without brackets.
            if (string.IsNullOrEmpty(text))
                return text;

            text = LocalizeDisplayText(text);
            
            if (displayBrackets)
                return $"[{text}]";
            return text;
        }

        /// <summary>
        /// Returns the input text of the given composite text
        /// </summary>
        public string GetLocalizedInputText(InputAction action, string bindingGroup, string compositePart = null, string compositeName = null, bool showOnlyFirst = false, bool displayBrackets = false)
        {
            // Only the "Gamepad" group tries a sprite tag.
            if (bindingGroup == "Gamepad")
            {
                var fullPath =
                    action.GetBindingPathFromGroup(bindingGroup, compositePart, compositeName, out var deviceName);
                var emoji = TryGetEmoji(fullPath, deviceName);
                if (!string.IsNullOrEmpty(emoji))
                    return emoji;
            }
            var text = action.GetBindingFromGroupDisplayString(bindingGroup, compositePart, compositeName, showOnlyFirst);
            if (string.IsNullOrEmpty(text))
                return text;
            
            text = LocalizeDisplayText(text);
            
            if (displayBrackets)
                return $"[{text}]";
            return text;
        }
        
        /// <summary>
        /// Returns the input text of the given Input Action's full path (w/o the action name) (i.e. returns "A" from "<Gamepad>/buttonSouth")
        /// </summary>
        public string GetLocalizedInputText(string fullPath, string bindingGroup, bool displayBrackets = false)
        {
            if (bindingGroup == "Gamepad")
            {
                // No device name comes with a raw path, so the gamepad type is guessed.
                var emoji = TryGetEmoji(fullPath, GetMostProbableGamepadType());
                if (!string.IsNullOrEmpty(emoji))
                    return emoji;
            }
            var text = InputControlPath.ToHumanReadableString(fullPath, InputControlPath.HumanReadableStringOptions.OmitDevice);
            if (string.IsNullOrEmpty(text))
                return text;
            
            text = LocalizeDisplayText(text);
            
            if (displayBrackets)
                return $"[{text}]";
            return text;
        }

        /// <summary>
        /// Will try to get click text corresponding to the device type;
        /// </summary>
        public string GetClickText(PlayerInput playerInput)
        {
            // Falls back to `_clickText` when there is no virtual mouse or no click action.
            if (InputUtils.HasVirtualMouse() && _virtualMouseClick != null)
                return GetVirtualMouseClickText(playerInput);
            return _clickText;
        }

        private string GetVirtualMouseClickText(PlayerInput playerInput)
        {
            var clickText = GetCurrentLocalizedInputText(_virtualMouseClick.action, playerInput);
            if (string.IsNullOrEmpty(clickText))
                return _clickText;
            
            // Sprite tags stay unbracketed; plain text is wrapped, e.g. "A" becomes "[A]".
            if(!clickText.StartsWith("<sprite"))
                clickText = $"[{clickText}]";
            
            var moveCursorText = GetCurrentLocalizedInputText(_virtualMouseMoveRight, playerInput);
            
            // Both parts go through `_inputStyleFormatter` before being put into the template.
            clickText = _inputStyleFormatter.Format(clickText);
            moveCursorText = _inputStyleFormatter.Format(moveCursorText);

            return _virtualMouseClickText
                .Replace("#VM_CTRL", moveCursorText)
                .Replace("#VM_CLICK", clickText);
        }
        
        private string GetPressKeyControlText(string displayText)
        {
            // Empty text and sprite tags are inserted without brackets.
            if (!displayText.StartsWith("<sprite") && !string.IsNullOrEmpty(displayText))
                displayText = $"[{displayText}]";
            return _pressText.Replace("#VALUE", displayText);
        }

        private string LocalizeDisplayText(string displayText)
        {
            // Rebuilds the table if it is empty, so lookups work even before `OnEnable` has filled
            // it.
            if (_libraryDict.Count == 0)
                InitLibrary();
            
            // Text with no entry is returned as given.
            if (_libraryDict.TryGetValue(displayText, out var value))
                return value;
            return displayText;
        }

        private string TryGetEmoji(string fullCommandPath, string deviceName)
        {
            // Returns "" only when the device is not a gamepad, the path has no gamepad keyword,
            // and no gamepad was used recently by the `InputUtils` check with 100f.
            if (!DeviceNames.IsGamepad(deviceName) && !IsGamepadRelatedPath(fullCommandPath) && !InputUtils.IsGamepadRecentlyUsed(100f))
                return "";
            return TryGetEmoji(fullCommandPath, GetMostProbableGamepadType());
        }
        
        private bool IsGamepadRelatedPath(string fullCommandPath)
        {
            if (string.IsNullOrEmpty(fullCommandPath))
                return false;

            var lower = fullCommandPath.ToLower();
            // A plain substring test, so "<Mouse>/leftButton" also matches through "button".
            return (lower.Contains("gamepad") || 
                lower.Contains("dpad") || 
                lower.Contains("d-pad") || 
                lower.Contains("shoulder") || 
                lower.Contains("trigger") || 
                lower.Contains("button") || 
                lower.Contains("stick") ||
                lower.Contains("select") ||
                lower.Contains("start")
            );
        }
        
        /// <summary>
        /// Example: "&lt;Gamepad&gt;/dpad/up" becomes "dpad_up"; with prefix "xb" the result is
        /// "&lt;sprite name=xb_dpad_up&gt;" if the sprite asset contains that name, otherwise null.
        /// </summary>
        private string TryGetEmoji(string fullCommandPath, GamepadType gamepad)
        {
            if (string.IsNullOrEmpty(fullCommandPath))
                return null;
            
            // Remove potential "<Gamepad>" before the command path 
            if (fullCommandPath.StartsWith("<") && fullCommandPath.Contains(">"))
            {
                var index = fullCommandPath.IndexOf('>');
                fullCommandPath = fullCommandPath.Substring(index + 1); // Ignore full <Gamepad> text, and start right after
            }
            
            fullCommandPath = fullCommandPath.TrimStart('/');
            fullCommandPath = fullCommandPath.Replace("/", "_");
            if (string.IsNullOrEmpty(fullCommandPath))
                return null;
            
            // With no entry for the gamepad type, no sprite tag is produced.
            var emojiData = _emojis.FirstOrDefault(e => e.GamepadType == gamepad);
            if (emojiData == null)
                return null;
            
            var spriteName = emojiData.Prefix + "_" + fullCommandPath;
            var spriteAsset = emojiData.SpriteAsset;
            // A negative index means the sprite is missing from the asset.
            if (spriteAsset != null && spriteAsset.GetSpriteIndexFromName(spriteName) >= 0)
                return $"<sprite name={spriteName}>";

            return null;
        }

        /// <summary>
        /// Checks Xbox, then PlayStation, then Switch, and falls back to Xbox when none is enabled.
        /// </summary>
        private GamepadType GetMostProbableGamepadType()
        {
            if (InputUtils.IsXboxGamepadEnabled())
                return GamepadType.Xbox;
            if (InputUtils.IsPlaystationGamepadEnabled())
                return GamepadType.Playstation;
            if (InputUtils.IsSwitchGamepadEnabled())
                return GamepadType.Switch;
            return GamepadType.Xbox;
        }
        #endregion
        
        #region editor
        [Serializable]
        private class PairPathText
        {
            /// <summary>
            /// Matched exactly against the display text in `LocalizeDisplayText`.
            /// </summary>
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
            /// <summary>
            /// Joined to the control path with "_" to form the sprite name.
            /// </summary>
            public string Prefix = "";
            public TMP_SpriteAsset SpriteAsset;
        }
        #endregion
        
    }
}
