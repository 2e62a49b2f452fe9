/*
 * Lazily created singleton holding input-related player options, plus a conversion from the stored
 * cursor lock integer to Unity's CursorLockMode.
 */
using Tools;
using UnityEngine;

namespace InputSystemTools
{
    public class InputOptions
    {
        public enum CursorLock
        {
            None,
            Confined
        }

        /// <summary>
        /// Values outside the enum, e.g. a stored 5, fall back to CursorLockMode.None.
        /// </summary>
        public static CursorLockMode ToCursorLockMode(int mode) => mode switch
        {
            (int)CursorLock.None => CursorLockMode.None,
            (int)CursorLock.Confined => CursorLockMode.Confined,
            _ => CursorLockMode.None
        };
        
        private static InputOptions _instance;
        public static InputOptions Instance => _instance ?? (_instance = new InputOptions());

        public readonly BoolOption DisplayKeyboardHints = new BoolOption("displayKeyboardHints", false, false);
        public readonly BoolOption AlwaysUseVirtualKeyboard = new BoolOption("alwaysUseVirtualKeyboard", false, false);
        public readonly IntOption CursorLockedStatus = new IntOption("cursorLockStatus", (int)CursorLock.None, false);
        /// <summary>
        /// The default is computed when Instance first builds the object: true if
        /// Utils.IsStandalone(true) is false or Utils.IsSteamDeck() is true.
        /// </summary>
        public readonly BoolOption HideCursorAfterInactivity = new BoolOption("hideCursorInactivity",!Utils.IsStandalone(true) || Utils.IsSteamDeck(), true);
    }
}
