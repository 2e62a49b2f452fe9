using Tools;
using UnityEngine;

namespace InputSystemTools {
    /// <summary>
    /// Le parametres qui peuvent être sauvegardés
    /// </summary>
    public class InputOptions {
        private static InputOptions _instance;

        public static InputOptions Instance => _instance ?? (_instance = new InputOptions());

        /// <summary>
        /// Le choix de verouiller le curseur
        /// </summary>
        public enum CursorLock {
            /// <summary>
            /// These numbers are what CursorLockedStatus holds, so renumbering changes the meaning
            /// of saved choices.
            /// </summary>
            None = 0,
            Confined = 1
        }

        /// <summary>
        /// La conversion de CursorLock a CursorLockMode
        /// </summary>
        /// <param name="mode">le mode</param>
        /// <returns>le curseur par rapport au mode</returns>
        public static CursorLockMode ToCursorLockMode(int mode) {
            // Any other integer, such as an out-of-range stored value, maps to
            // CursorLockMode.None.
            return mode switch {
                (int) CursorLock.None => CursorLockMode.None,
                (int) CursorLock.Confined => CursorLockMode.Confined,
                _ => CursorLockMode.None
            };
        }

        public readonly BoolOption DisplayKeyboardHints = new BoolOption("displayKeyboardHints", false, false);
        public readonly BoolOption AlwaysUseVirtualKeyboard = new BoolOption("alwaysUseVirtualKeyboard", false, false);
        /// <summary>
        /// Held as an int rather than the enum; pass its value through ToCursorLockMode.
        /// </summary>
        public readonly IntOption CursorLockedStatus = new IntOption("cursorLockStatus", (int) CursorLock.None, false);
    }
}
