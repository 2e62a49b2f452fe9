/*
 * Holds the current keyboard mode and whether mode switching is allowed, both as reactive
 * properties; AllowModeSwitch drives the visibility of the switch keys.
 */
using UnityEngine;
using UniRx;

namespace InputSystemTools.VirtualKeyboards
{
    public class VirtualKeyboardModeSwitcher : MonoBehaviour
    {
        [SerializeField] KeyboardMode _initMode = default;

        readonly ReactiveProperty<KeyboardMode> _mode = new ReactiveProperty<KeyboardMode>();
        public IReadOnlyReactiveProperty<KeyboardMode> Mode => _mode;

        readonly ReactiveProperty<bool> _allowModeSwitch = new ReactiveProperty<bool>(true);
        public IReadOnlyReactiveProperty<bool> AllowModeSwitch => _allowModeSwitch;

        void Awake()
        {
            // Applies the inspector mode only when no mode has been set yet, so a Switch made
            // before Awake is kept.
            if (_mode.Value == null)
                _mode.Value = _initMode;
        }

        public void Switch(KeyboardMode mode)
        {
            // Setting the same mode again does not notify subscribers.
            _mode.Value = mode;
        }

        public void AllowSwitch(bool allow)
        {
            _allowModeSwitch.Value = allow;
        }
    }
}
