/*
 * Key that switches the keyboard to its configured mode, and shows or hides itself as mode
 * switching is allowed.
 */
using UnityEngine;
using UniRx;

namespace InputSystemTools.VirtualKeyboards
{
    internal sealed class KeyboardSwitchModeKey : KeyboardKey
    {
        [SerializeField] KeyboardMode _keyboardMode = default;

        VirtualKeyboardModeSwitcher _modeSwitcher;

        protected override void Awake()
        {
            base.Awake();
            _modeSwitcher = GetComponentInParent<VirtualKeyboardModeSwitcher>();

            // The property emits its current value on subscribe, so visibility is set at once; the
            // subscription ends with the game object.
            _modeSwitcher.AllowModeSwitch.Subscribe(Show).AddTo(gameObject);
        }

        public override void KeyAction()
        {
            _modeSwitcher.Switch(_keyboardMode);
        }
    }
}
