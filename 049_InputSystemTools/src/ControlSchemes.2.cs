/*
 * Holds the gamepad control-scheme name as a mutable static field, not a constant.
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
