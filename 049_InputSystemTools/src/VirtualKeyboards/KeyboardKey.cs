/*
 * Base class for virtual keyboard keys: a click runs the key's own KeyAction and then reports the
 * key to the parent VirtualKeyboard, which publishes it.
 */
using UnityEngine;
using UITools;

namespace InputSystemTools.VirtualKeyboards
{
    public abstract class KeyboardKey : BasicButton
    {
        protected VirtualKeyboard Keyboard;

        public abstract void KeyAction();

        protected virtual void Awake()
        {
            Keyboard = GetComponentInParent<VirtualKeyboard>();
        }

        protected override void ClickAction()
        {
            KeyAction();
            Keyboard.PressKey(this);
        }

        public void Show(bool show)
        {
            gameObject.SetActive(show);
        }
    }
}
