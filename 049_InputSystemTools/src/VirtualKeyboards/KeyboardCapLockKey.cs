/*
 * A toggle key that switches every char key under _keyContainer between upper and lower case. With
 * _onlyShift it acts as a one-shot shift: once turned on, the next KeyPressed from the parent
 * VirtualKeyboard calls TriggerAction again. Physical caps lock, or left shift in shift mode, also
 * triggers it when the input data allows physical keyboard support. Each enable starts it in the
 * off, lowercase state.
 */
using System;
using System.Linq;
using UITools;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools.VirtualKeyboards
{
    public class KeyboardCapLockKey : ReactiveToggle
    {
        [SerializeField]
        private GameObject _keyContainer;

        [SerializeField]
        private bool _onlyShift;
        
        /// <summary>
        /// Toggle state, exposed read-only through EnableProperty and written only by SetEnabled.
        /// </summary>
        private readonly ReactiveProperty<bool> _isEnabled = new();
        
        private KeyboardCharKey[] _charKeys;
        /// <summary>
        /// Assigning a new Disposable to a SerialDisposable disposes the previous one, so at most
        /// one state subscription and one pending reset exist at a time.
        /// </summary>
        private readonly SerialDisposable _toggleDisposable = new();
        private readonly SerialDisposable _keyInputDisposable = new();
        private VirtualKeyboardInputData _inputData;
        private VirtualKeyboard _virtualKeyboard;

        public override IReadOnlyReactiveProperty<bool> EnableProperty => _isEnabled;

        protected override void Awake()
        {
            base.Awake();
            _toggleDisposable.AddTo(gameObject);
            _keyInputDisposable.AddTo(gameObject);
            _virtualKeyboard = GetComponentInParent<VirtualKeyboard>();
            _inputData = GetComponentInParent<VirtualKeyboardInputData>();
        }

        private void OnEnable()
        {
            // Resolved on the first enable and then cached, so keys added under the container
            // later are not included.
            _charKeys ??= GetComponentInParent<VirtualKeyboard>().GetKeys().Where(k =>
                    k is KeyboardCharKey && k.transform.IsChildOf(_keyContainer.transform))
                .Cast<KeyboardCharKey>().ToArray();
            // Subscribing before the reset sets the keys to the current case at once, and they are
            // then lowered if the state was on.
            _toggleDisposable.Disposable = _isEnabled.Subscribe(OnEnableStatusChanged);
            SetEnabled(isEnabled: false);
        }

        private void LateUpdate()
        {
            if (!_inputData.AllowPhysicalKeyboardSupport || !IsInteractable())
            {
                return;
            }

            var keyboard = Keyboard.current;
            if (keyboard == null)
            {
                return;
            }

            // Caps lock counts only in normal mode, and left shift only in shift mode.
            if (keyboard.capsLockKey.wasPressedThisFrame && !_onlyShift 
                                                         || keyboard.leftShiftKey.wasPressedThisFrame && _onlyShift)
            {
                TriggerAction();
            }
        }

        private void OnDisable()
        {
            _toggleDisposable.Disposable?.Dispose();
            _keyInputDisposable.Disposable?.Dispose();
        }

        protected override void SetEnabled(bool isEnabled)
        {
            _isEnabled.Value = isEnabled;
        }

        private void OnEnableStatusChanged(bool isEnabled)
        {
            // Any state change cancels a reset that is still waiting for a key press.
            _keyInputDisposable.Disposable?.Dispose();

            ChangeKeysCase(isEnabled);
            if (_onlyShift && isEnabled)
            {
                ResetAfterKeyPressed();
            }
        }

        private void ResetAfterKeyPressed()
        {
            _keyInputDisposable.Disposable = _virtualKeyboard.KeyPressed.Take(1).Subscribe(_ =>
            {
                TriggerAction();
            });
        }

        private void ChangeKeysCase(bool isUpper)
        {
            if (isUpper)
            {
                UpperCase();
                return;
            }
            
            LowerCase();
        }

        private void UpperCase()
        {
            foreach (var key in _charKeys)
            {
                key.ToUpperCase();
            }
        }

        private void LowerCase()
        {
            foreach (var key in _charKeys)
            {
                key.ToLowerCase();
            }
        }
    }
}
