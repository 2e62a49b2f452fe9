/*
 * Reports whether a PlayerInput's current control scheme is exactly "Gamepad"; a null PlayerInput
 * counts as not gamepad.
 */
using UnityEngine.InputSystem;

namespace InputSystemTools
{
    public static class PlayerInputExtensions
    {
        public static bool IsGamepadCurrentControl(this PlayerInput playerInput)
        {
            if(playerInput == null)
            {
                return false;
            }
            return playerInput.currentControlScheme == "Gamepad";
        }
    }
}
