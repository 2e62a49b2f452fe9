/*
 * Extension helpers that inspect an action's bound controls and turn its bindings into display
 * strings or control paths. The binding group comes from the PlayerInput's current control scheme,
 * or is forced to "Gamepad" on a Steam Deck. When the grouped lookup yields nothing, display
 * strings fall back to ungrouped bindings or to a list of Vector2 control names.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;

namespace InputSystemTools
{
    public static class InputActionExtensions
    {
        public static bool HasKey(this InputAction action, Key key)
        {
            if (action == null)
            {
                return false;
            }

            // Checks resolved controls, so only bindings currently matched to devices count.
            foreach (var control in action.controls)
            {
                if (control is KeyControl keyControl && keyControl.keyCode == key)
                {
                    return true;
                }
            }

            return false;
        }

        public static bool HasInputCharKey(this InputAction action)
        {
            if (action == null)
            {
                return false;
            }

            foreach (var control in action.controls)
            {
                if (control is KeyControl keyControl)
                {
                    Key key = keyControl.keyCode;
                    // Relies on the Key enum's ordering: letters, digits 1 through 0, numpad
                    // digits, space and the punctuation run from Quote to Equals all count as
                    // typed characters.
                    if (key >= Key.A && key <= Key.Z) return true;
                    if (key >= Key.Digit1 && key <= Key.Digit0) return true;
                    if (key >= Key.Numpad0 && key <= Key.Numpad9) return true;
                    if (key == Key.Space || (key >= Key.Quote && key <= Key.Equals)) return true;
                }
            }

            return false;
        }

        public static bool IsTouchOrMouseEvent(this InputAction.CallbackContext context)
        {
            // Compares the device's name, not its layout, against the exact names.
            return DeviceNames.IsTouchOrMouse(context.control.device.name);
        }

        public static InputAction GetAction(this PlayerInput playerInput, InputActionReference action)
        {
            // Looks up the referenced action by id in the current map, which yields this
            // PlayerInput's own instance of the action.
            return playerInput.currentActionMap.FindAction(action.action.id);
        }

        public static string GetCurrentBindingPath(this InputAction action, out string deviceName,
            PlayerInput playerInput = null)
        {
            var bindingGroup = playerInput == null ? "" : playerInput.currentControlScheme;
            // On a Steam Deck, gamepad bindings are always used, whatever scheme is current.
            if (SteamworksHelper.SteamworkUtils.IsSteamDeck()) bindingGroup = "Gamepad";

            return GetBindingPathFromGroup(action, bindingGroup, out deviceName);
        }

        public static string GetBindingPathFromGroup(this InputAction action, string bindingGroup, out string deviceName)
        {
            deviceName = "";

            // Takes the first binding in the group. A result of -1 means there is none, so both
            // the path and the device name come back empty.
            var bindingIndex = action.GetBindingIndex(bindingGroup);
            if (bindingIndex == -1)
            {
                return "";
            }

            // deviceName receives the binding's device layout name and path receives its control
            // path; InputTextLibrary turns these into sprite names.
            action.GetBindingDisplayString(bindingIndex, out deviceName, out var path);
            return path;
        }

        public static string GetCurrentBindingDisplayString(this InputAction action, PlayerInput playerInput = null, bool showOnlyFirst = true)
        {
            string deviceLayoutName = "";
            if (playerInput != null)
            {
                deviceLayoutName = playerInput.currentControlScheme;
            }
            // Touch prompts show no key text.
            if(deviceLayoutName == "Touch")
            {
                return "";
            }

            // This first lookup always keeps only the first alternative; showOnlyFirst affects
            // only the ungrouped fallback.
            string text = action.GetBindingFromGroupDisplayString(deviceLayoutName, true);
            
            if (string.IsNullOrEmpty(text))
            {
                if (action.bindings.Count > 0)
                {
                    // Retried with an empty group only when some binding belongs to no group.
                    if (action.bindings.Any(b => string.IsNullOrEmpty(b.groups)))
                    {
                        return action.GetBindingFromGroupDisplayString("", showOnlyFirst);
                    }
                }
            }

            return text;
        }

        public static string GetBindingFromGroupDisplayString(this InputAction action, string bindingGroup, bool showOnlyFirst)
        {
            string text = action.GetBindingDisplayString(group: bindingGroup);

            // Composite Vector2 actions can produce an empty string here, so one is built from the
            // control names instead.
            if (string.IsNullOrEmpty(text) && action.type == InputActionType.Value && action.expectedControlType == "Vector2")
            {
                StringBuilder builder = new StringBuilder();

                int n = 0;
                int total = action.controls.Count;
                foreach (var control in action.controls)
                {
                    builder.Append(control.displayName);
                    n++;
                    if (n != total)
                    {
                        // Every fourth name ends an alternative. Eight controls c1..c8 give "c1 c2
                        // c3 c4 | c5 c6 c7 c8", and showOnlyFirst then keeps "c1 c2 c3 c4".
                        if (n % 4 == 0)
                        {
                            builder.Append(" | ");
                        }
                        else
                        {
                            builder.Append(" ");
                        }
                    }
                }

                text = builder.ToString();
            }

            if (showOnlyFirst){
                // Alternatives are separated by "|", so this keeps the first one, trimmed.
                return text.Split("|")[0].Trim();
            }
            return text;
        }
    }
}
