/*
 * Keeps the current KeyboardMode and a flag for whether switching is allowed, both as reactive
 * properties. Switch keys change the mode and read the flag.
 */
using UniRx;
using UnityEngine;

namespace InputSystemTools.VirtualKeyboards
{
    public class VirtualKeyboardModeSwitcher : MonoBehaviour
    {
        [SerializeField] private KeyboardMode _initMode;
        private readonly ReactiveProperty<KeyboardMode> _mode = new();
        public IReadOnlyReactiveProperty<KeyboardMode> Mode => _mode;
        /// <summary>
        /// The flag starts as true, so switch keys are visible until AllowSwitch(false) is called.
        /// </summary>
        private readonly ReactiveProperty<bool> _allowModeSwitch = new(true);
        public IReadOnlyReactiveProperty<bool> AllowModeSwitch => _allowModeSwitch;


        private void Awake()
        {
            // The initial mode is applied only when no mode has been set yet.
            if (_mode.Value == null)
            {
                _mode.Value = _initMode;
            }
        }


        public void Switch(KeyboardMode mode)
        {
            _mode.Value = mode;
        }


        public void AllowSwitch(bool allow)
        {
            _allowModeSwitch.Value = allow;
        }
    }
}
