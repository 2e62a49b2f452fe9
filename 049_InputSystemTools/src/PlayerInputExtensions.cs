using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools
{
    public static class PlayerInputExtensions
    {
        /// <summary>
        /// Normalises a null player or unset scheme to an empty string, so callers can compare
        /// without null checks.
        /// </summary>
        public static string GetEffectiveControlScheme(this PlayerInput playerInput)
        {
            if(playerInput == null) return "";
            
            // Cette propriété retourne le scheme actuellement actif
            // ou celui des appareils utilisés s'il est en auto-switch
            string scheme = playerInput.currentControlScheme;

            // Si aucun scheme n'est défini, on retourne une chaîne vide
            if (string.IsNullOrEmpty(scheme))
            {
                return "";
            }

            return scheme;
        }
        
        // Version supplémentaire vérifiant un scheme spécifique
        public static bool IsGamepadCurrentControl(this PlayerInput playerInput)
        {
            if(playerInput == null) return false;
            // Compares against the literal "Gamepad", not a scheme name configured on
            // InputSchemeSwitcher.
            return playerInput.GetEffectiveControlScheme() == "Gamepad";
        }
    }
}
