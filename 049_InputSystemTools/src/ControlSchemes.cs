/*
 * Shared gamepad control scheme name; InputSchemeSwitcher uses it as its default.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools
{
    public static class ControlSchemes
    {
        public static string Gamepad = "Gamepad";
    }
}
