/*
 * Base for on-screen keyboard keys: a click runs the subclass's own key action, then reports the
 * key to the parent keyboard found at Awake.
 */
using UITools;
using UnityEngine;

namespace InputSystemTools.VirtualKeyboards
{
    public abstract class KeyboardKey : BasicButton
    {
        protected VirtualKeyboard Keyboard;
        public abstract void KeyAction();

        protected override void ClickAction()
        {
            KeyAction();
            Keyboard.PressKey(this);
        }

        /// <summary>
        /// Overrides must call base.Awake, or Keyboard stays unset and clicks fail.
        /// </summary>
        protected virtual void Awake()
        {
            Keyboard = GetComponentInParent<VirtualKeyboard>();
        }

        public void Show(bool show)
        {
            gameObject.SetActive(show);
        }
    }
}
