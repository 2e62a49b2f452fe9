/*
 * Names of binding groups; Keyboard names the combined keyboard-and-mouse group.
 */
using UnityEngine;

namespace InputSystemTools
{
    public static class BindingGroups
    {
        public const string Touch = "Touch";
        public const string Gamepad = "Gamepad";
        public const string Keyboard = "Keyboard&Mouse";
    }
}
