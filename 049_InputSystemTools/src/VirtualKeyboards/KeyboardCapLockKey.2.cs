/*
 * A toggle key that switches the character keys under a chosen container between upper and lower
 * case. Its state is kept in a reactive property, and every change re-cases those keys. In
 * shift-only mode, an enabled state also sets up a one-shot subscription, so the next key reported
 * by the parent VirtualKeyboard calls TriggerAction again. Physical Caps Lock, or left Shift in
 * shift-only mode, fires the same TriggerAction from LateUpdate. Awake must find the parent
 * VirtualKeyboard and VirtualKeyboardInputData before OnEnable uses them, and each enable starts
 * in lowercase.
 */
using System.Linq;

using SaveSystem;
using UniRx;

using UnityEngine;
using UnityEngine.InputSystem;
using UITools;
namespace InputSystemTools.VirtualKeyboards
{
    public class KeyboardCapLockKey : ReactiveToggle
    {
        public override IReadOnlyReactiveProperty<bool> EnableProperty => _isEnabled;
        private readonly ReactiveProperty<bool> _isEnabled = new();

        [SerializeField] private GameObject _keyContainer;
        [SerializeField] private bool _onlyShift;

        private KeyboardCharKey[] _charKeys;
        private readonly SerialDisposable _toggleDisposable = new();
        private readonly SerialDisposable _keyInputDisposable = new();
        private VirtualKeyboardInputData _inputData;
        private VirtualKeyboard _virtualKeyboard;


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
            // The key list is built on the first enable only and then kept. It holds just
            // KeyboardCharKey instances under _keyContainer, so keys added later are never
            // re-cased.
            _charKeys ??= _virtualKeyboard.GetKeys().Where(k => k is KeyboardCharKey && k.transform
                .IsChildOf(_keyContainer.transform))
                .Cast<KeyboardCharKey>().ToArray();

            // Subscribing to a ReactiveProperty emits its current value at once, so the keys are
            // re-cased right away. SetEnabled(false) then makes sure every enable ends up in
            // lowercase.
            _toggleDisposable.Disposable = _isEnabled.Subscribe(OnEnableStatusChanged);
            SetEnabled(false);
        }


        private void LateUpdate()
        {
            if (!_inputData.AllowPhysicalKeyboardSupport || !IsInteractable())
            {
                return;
            }


            var kb = Keyboard.current;
            if (kb == null)
            {
                return;
            }

            // _onlyShift chooses which physical key counts: Caps Lock when it is false, left Shift
            // when it is true. Right Shift is not checked.
            if ((kb.capsLockKey.wasPressedThisFrame && !_onlyShift) ||
                (kb.leftShiftKey.wasPressedThisFrame && _onlyShift))
            {
                TriggerAction();
            }
        }


        private void OnDisable()
        {
            // Both subscriptions are dropped so that a disabled toggle neither reacts to state
            // changes nor waits on key presses. OnEnable subscribes again.
            _toggleDisposable.Disposable?.Dispose();
            _keyInputDisposable.Disposable?.Dispose();
        }


        protected override void SetEnabled(bool isEnabled)
        {
            _isEnabled.Value = isEnabled;
        }


        private void OnEnableStatusChanged(bool isEnabled)
        {
            // Any pending one-shot reset is cancelled before re-casing, so an older subscription
            // cannot fire after the state has changed.
            _keyInputDisposable.Disposable?.Dispose();
            ChangeKeysCase(isEnabled);
            if (_onlyShift && isEnabled)
            {
                // The reset is armed only on the change to enabled. Setting it up on the change
                // back to disabled would make the toggle flip forever.
                ResetAfterKeyPressed();
            }
        }


        private void ResetAfterKeyPressed()
        {
            // Take(1) limits this to the single next key press. The subscription then completes,
            // and the SerialDisposable holds it until it is replaced.
            _keyInputDisposable.Disposable = _virtualKeyboard.KeyPressed
                .Take(1)
                .Subscribe(_ => { TriggerAction(); });
        }


        private void ChangeKeysCase(bool isUpper)
        {
            if (isUpper)
            {
                UpperCase();
            }
            else
            {
                LowerCase();
            }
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
