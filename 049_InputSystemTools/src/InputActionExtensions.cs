/*
 * Extension methods on InputAction that test bound keys and turn a control scheme plus an optional
 * composite part into a binding index, a control path or a display hint. GetCurrentBindingPath and
 * GetCurrentBindingDisplayString read the scheme from a PlayerInput and pass it to the FromGroup
 * methods. Both of those rely on the composite-aware GetBindingIndex defined here. The display
 * path adds fallbacks for ungrouped bindings and for Vector2 actions.
 */
using System.Linq;
using System.Text;
using SteamworksHelper;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Utilities;

namespace InputSystemTools
{
    public static class InputActionExtensions
    {
        // In case we need a Key in particular (ie. to close a menu, we need to know if the user is typing)
        public static bool HasKey(this InputAction action, Key key)
        {
            // Checks the controls the action currently resolves to, matching each KeyControl's
            // keyCode; controls that are not keys are skipped.
            if (action == null) return false;

            foreach (var control in action.controls)
            {
                if (control is KeyControl keyControl && keyControl.keyCode == key)
                    return true;
            }

            return false;
        }


        // Check if at least one input is a character (used by the chat to determine if the user is typing)
        public static bool HasInputCharKey(this InputAction action)
        {
            // Returns true at the first resolved key control inside the letter, digit, numpad or
            // listed symbol ranges; mouse buttons and other non-key controls never count.
            if(action == null) return false;
            
            foreach (var control in action.controls)
            {
                if(control is not KeyControl keyControl) continue;

                if (keyControl.keyCode is >= Key.A and <= Key.Z || // Lettre
                    keyControl.keyCode is >= Key.Digit1 and <= Key.Digit0 || // Chiffre
                    keyControl.keyCode is >= Key.Numpad0 and <= Key.Numpad9 || // Chiffre
                    keyControl.keyCode is Key.Space or >= Key.Quote and <= Key.Equals) // Touche spéciale
                {
                    return true;
                }
            }

            return false;
        }
        
        
        /// <summary>
        /// Returns the index of the binding for one composite part, such as Up of a WASD composite,
        /// filtered by group, or -1 when nothing matches. Calls here pass all three strings; a call
        /// with only two strings would bind to the Input System's own GetBindingIndex(group, path)
        /// instead, because that overload needs no default filled in.
        /// </summary>
        public static int GetBindingIndex(this InputAction action, string bindingGroup, string compositePart, string compositeName = null)
        {
            if (string.IsNullOrEmpty(compositePart))
            {
                // Without a part, the Input System's GetBindingIndex(group) returns the first
                // binding in that group.
                return action.GetBindingIndex(bindingGroup);
            }
            
            int resultIndex = -1;
            var bindings = action.bindings;
            string currentCompositeName = "";

            // Each composite header comes before its parts, so the last header's name tells which
            // composite a part belongs to. Example: [0] WASD composite, [1] Up, [2] Down; asking
            // for "down" with no composite name or "wasd" returns 2.
            for (int i = 0; i < bindings.Count; i++)
            {
                var binding = bindings[i];

                if (binding.isComposite)
                {
                    currentCompositeName = binding.name; 
                }
                else if (binding.isPartOfComposite)
                {
                    // Name checks ignore case; an empty compositeName accepts a part in any
                    // composite, so the first composite with that part name wins.
                    bool nameMatch = string.IsNullOrEmpty(compositeName) ||
                                     string.Equals(currentCompositeName, compositeName, System.StringComparison.OrdinalIgnoreCase);

                    if (nameMatch)
                    {
                        if (string.Equals(binding.name, compositePart, System.StringComparison.OrdinalIgnoreCase))
                        {
                            // Check group if needed
                            bool groupMatch = string.IsNullOrEmpty(bindingGroup) ||
                                              binding.groups.Contains(bindingGroup);
                            // The group test above is a substring search in the binding's groups
                            // string, and an empty bindingGroup accepts any group; the break keeps
                            // the earliest match.
                            if (groupMatch)
                            {
                                resultIndex = i;
                                break;
                            }
                        }
                    }
                }
            }
            
            return resultIndex;
        }


        public static string GetCurrentBindingPath(this InputAction action, out string deviceName, PlayerInput playerInput = null, string compositePart = null, string compositeName = null)
        {
            // The scheme comes from the PlayerInput, or is empty without one; when
            // SteamworkUtils.IsSteamDeck() is true it is forced to "Gamepad" whatever the
            // PlayerInput reports.
            string controlScheme = playerInput == null ? "" : playerInput.GetEffectiveControlScheme();
            if(SteamworkUtils.IsSteamDeck()) controlScheme = "Gamepad";
            return action.GetBindingPathFromGroup(controlScheme, compositePart, compositeName, out deviceName);
        }
        
        
        public static string GetBindingPathFromGroup(this InputAction action, string bindingGroup, string compositePart, string compositeName, out string deviceName)
        {
            // Cleared first so a failed lookup returns empty strings through both the result and
            // deviceName.
            deviceName = string.Empty;
            int bindingIndex = action.GetBindingIndex(bindingGroup, compositePart, compositeName);
            
            if (bindingIndex == -1)
            {
                return string.Empty;
            }
            
            // This Input System overload reports the binding's device layout name and control
            // path; the path is returned and the layout goes out through deviceName.
            action.GetBindingDisplayString(bindingIndex, out deviceName, out var controlPath);
            
            return controlPath;
        }


        /// <summary>
        /// Display hint for the scheme the PlayerInput uses. E.g. with a "Gamepad" scheme but only
        /// ungrouped bindings, the first lookup finds nothing and the retry with an empty scheme
        /// returns the ungrouped binding's text.
        /// </summary>
        public static string GetCurrentBindingDisplayString(this InputAction action, PlayerInput playerInput = null, string compositePart = null, string compositeName = null, bool showOnlyFirst = true)
        {
            string controlScheme = "";
            
            if (playerInput != null)
            {
                controlScheme = playerInput.GetEffectiveControlScheme();
            }

            // The touch scheme gets no hint at all, not even from the fallbacks below.
            if (controlScheme == "Touch") return "";
            
            // 1. Try with provided scheme
            string result = action.GetBindingFromGroupDisplayString(controlScheme, compositePart, compositeName, showOnlyFirst);
            
            // 2. Fallback: If not found and we are looking for a specific scheme (e.g. Gamepad), 
            // check if the action has generic bindings (no group) that match.
            if (string.IsNullOrEmpty(result))
            {
                if (action.bindings.Count > 0)
                {
                    // Only fallback if the current action has a binding with EMPTY group
                    if (action.bindings.Any(b => string.IsNullOrEmpty(b.groups)))
                    {
                        // Retry with empty scheme
                        return action.GetBindingFromGroupDisplayString("", compositePart, compositeName, showOnlyFirst);
                    }
                }
            }

            // May be null when a composite part is not found, no Vector2 fallback applies and no
            // binding is ungrouped.
            return result;
        }


        /// <summary>
        /// Without a part, every binding of the group is rendered together; with a part, only the
        /// binding GetBindingIndex finds. The result stays null when that part is missing.
        /// </summary>
        public static string GetBindingFromGroupDisplayString(this InputAction action, string bindingGroup, string compositePart, string compositeName, bool showOnlyFirst)
        {
            string result = null;
            
            if (string.IsNullOrEmpty(compositePart))
            {
                // default selects the Input System's default display options, and bindingGroup
                // limits which bindings are included.
                result = action.GetBindingDisplayString(default, bindingGroup);
            }
            else
            {
                int bindingIndex = action.GetBindingIndex(bindingGroup, compositePart, compositeName);
                
                if (bindingIndex != -1)
                {
                    // The index search already applied the group, so only the index is passed
                    // here.
                    result = action.GetBindingDisplayString(bindingIndex);
                }
            }

            // Fallback for multi-binding actions (like Vector2 Move Up/Dn/Lft/Rt)
            // If specific path lookup failed (or returned empty), but the action has Multiple Bindings (controls)
            // we concatenate their display names to simulate a full hint (e.g. [W] [A] [S] [D] or [↑] [←] [↓] [→])
            if (string.IsNullOrEmpty(result) && action.type == InputActionType.Value && action.expectedControlType == "Vector2")
            {
                 // index counts the names already appended. After the 4th of 8, 4 % 4 == 0 adds "
                 // | ". After the 8th, index equals count and nothing follows, giving "a b c d | e
                 // f g h".
                 StringBuilder sb = new StringBuilder();
                 int index = 0;
                 int count = action.controls.Count;
                 
                 foreach (var control in action.controls)
                 {
                     sb.Append($"{control.displayName}");
                     index++;
                     if(index != count)
                     {
                         // Add separator every 4 items
                         if (index % 4 == 0) 
                         {
                             sb.Append(" | "); 
                         }
                         else
                         {
                             sb.Append(" "); 
                         }
                     }
                 }
                 result = sb.ToString();
            }
            
            // Keeps the trimmed text before the first "|", e.g. "a b c d | e f g h" becomes "a b c
            // d"; a null result passes through as null.
            if(showOnlyFirst) return result?.Split("|")[0].Trim();
            return result;
        }
        
        
    }
}
