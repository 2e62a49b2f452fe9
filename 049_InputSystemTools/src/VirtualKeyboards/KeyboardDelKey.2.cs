/*
 * Deletes the last character of the parent input data when its Input System action fires or the
 * key is held with a pointer. The action path and the pointer handlers share the same pressing
 * flag and timers. After the key has been held for 0.8 seconds, Update deletes once and then again
 * every 0.2 seconds. A release of the action or a pointer up ends the hold and leaves auto-delete
 * mode.
 */
using UniRx;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
namespace InputSystemTools.VirtualKeyboards
{
    public class KeyboardDelKey : KeyboardKey, IPointerDownHandler, IPointerUpHandler, IControlMapper
    {
        public InputActionReference ActionRef => _deleteInput;

        [SerializeField] private InputActionReference _deleteInput;
        [SerializeField] private bool _isOnScreenKeyboardInput;
        [SerializeField] private bool _allowIfInputFieldIsActive;

        private float _pressedStartTime;
        private bool _isPressing;
        private float _lastDelTime;
        private bool _isAutoDelMode;
        private VirtualKeyboardInputData _inputData;

        /// <summary>
        /// Example: the key is pressed at t=0. The first repeat fires on the first frame at or
        /// after 0.8 s, and the next ones at about 1.0 s, 1.2 s and so on. Timing follows frames,
        /// so low frame rates space the repeats out.
        /// </summary>
        private const float DelayPressBeforeContinuousErase = 0.8f;
        private const float AutoDelDeltaSec = 0.2f;
        private bool _isMappedAsBackspace;


        protected override void Awake()
        {
            base.Awake();
            _inputData = GetComponentInParent<VirtualKeyboardInputData>();
            // The action is enabled in Awake and is not disabled anywhere in this class.
            _deleteInput.action.Enable();
        }


        private void OnEnable()
        {
            // This is checked once per enable, so bindings changed while the key is enabled are
            // not seen here.
            _isMappedAsBackspace = _deleteInput.action.HasKey(Key.Backspace);
        }


        private void Update()
        {
            if (!_isPressing)
            {
                return;
            }
            if (_isAutoDelMode)
            {
                if (Time.time - _lastDelTime >= AutoDelDeltaSec)
                {
                    KeyAction();
                    _lastDelTime = Time.time;
                }
            }
            else
            {
                if (Time.time - _pressedStartTime >= DelayPressBeforeContinuousErase)
                {
                    _isAutoDelMode = true;
                    KeyAction();
                    _lastDelTime = Time.time;
                }
            }
        }


        private void LateUpdate()
        {
            // The release check comes before the interactability guard, so a key disabled in the
            // middle of a hold still stops repeating.
            if (_deleteInput.action.WasReleasedThisFrame())
            {
                _isPressing = false;
                _isAutoDelMode = false;
            }
            if (!IsInteractable())
            {
                return;
            }
            // When the action is bound to Backspace and a text field has focus, this key stays out
            // of the way. Exceptions are when _allowIfInputFieldIsActive is set or a gamepad was
            // used recently.
            if (_isMappedAsBackspace && InputUtils.IsInputFieldActive() && !_allowIfInputFieldIsActive && !InputUtils.IsGamepadRecentlyUsed())
            {
                return;
            }
            if (InputUtils.IsOnScreenKeyboardActive() && !_isOnScreenKeyboardInput)
            {
                return;
            }
            if (_deleteInput.action.WasPressedThisFrame())
            {
                TriggerAction();
                // When HasInputCharKey reports true, a second TriggerAction is queued for the next
                // frame, so one press deletes twice.
                if (_deleteInput.action.HasInputCharKey())
                {
                    Observable.TimerFrame(1).Subscribe(_ => TriggerAction());
                }
                _isPressing = true;
                _pressedStartTime = Time.time;
            }
        }


        private void OnDisable()
        {
            _isPressing = false;
            _isAutoDelMode = false;
        }


        public void OnPointerDown(PointerEventData eventData)
        {
            // A pointer press only starts the hold timer. The repeating deletion in Update begins
            // once the delay has passed.
            _isPressing = true;
            _pressedStartTime = Time.time;
        }


        public void OnPointerUp(PointerEventData eventData)
        {
            _isPressing = false;
            _isAutoDelMode = false;
        }


        public override void KeyAction()
        {
            _inputData.DeleteLastChar();
        }
    }
}
