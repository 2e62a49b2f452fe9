/*
 * A key that switches the parent VirtualKeyboardModeSwitcher to its configured mode. It is shown
 * or hidden as the switcher's AllowModeSwitch changes.
 */
using UniRx;

using UnityEngine;

namespace InputSystemTools.VirtualKeyboards
{
    internal sealed class KeyboardSwitchModeKey : KeyboardKey
    {
        [SerializeField] private KeyboardMode _keyboardMode;
        private VirtualKeyboardModeSwitcher _modeSwitcher;


        protected override void Awake()
        {
            base.Awake();
            _modeSwitcher = GetComponentInParent<VirtualKeyboardModeSwitcher>();
            // The subscription receives the current value at once, so visibility is right from
            // Awake on. It ends with the GameObject.
            _modeSwitcher.AllowModeSwitch.Subscribe(Show)
                .AddTo(gameObject);
        }


        public override void KeyAction()
        {
            _modeSwitcher.Switch(_keyboardMode);
        }
    }
}
