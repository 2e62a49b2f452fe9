/*
 * Virtual delete key that removes the last character from the parent input data, driven either by
 * a bound input action or by pointer presses. LateUpdate watches the action for presses and
 * releases and triggers a delete for each accepted press, while Update turns a held press into
 * repeated deletes. Pointer down and pointer up set the same pressing flags. Releasing, lifting
 * the pointer or disabling the component all clear the hold state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using InputSystemTools.Binding;
using UnityEngine.InputSystem;
using UniRx;

namespace InputSystemTools.VirtualKeyboards
{
    public class KeyboardDelKey : KeyboardKey, IPointerDownHandler, IPointerUpHandler, IControlMapper
    {
        [SerializeField] InputActionReference _deleteInput = default;
        [SerializeField] bool _isOnScreenKeyboardInput;
        [SerializeField] bool _allowIfInputFieldIsActive;

        float _pressedStartTime = default;
        bool _isPressing = default;
        float _lastDelTime = default;
        bool _isAutoDelMode = default;

        VirtualKeyboardInputData _inputData = default;

        private const float DelayPressBeforeContinuousErase = 0.8f;
        private const float AutoDelDeltaSec = 0.2f;
        private const float DoubleDeleteSafetyDelta = 0.2f;

        private bool _isMappedAsBackspace;

        public InputActionReference ActionRef => _deleteInput;

        protected override void Awake()
        {
            base.Awake();
            _inputData = GetComponentInParent<VirtualKeyboardInputData>();
            // Enabled here so the per-frame press and release checks can report input.
            _deleteInput.action.Enable();
        }

        void OnEnable()
        {
            // Checked again on each enable, so a rebind made while the key was disabled is picked
            // up.
            _isMappedAsBackspace = _deleteInput.action.HasKey(Key.Backspace);
        }

        /// <summary>
        /// After 0.8 s of holding, one delete fires and auto mode starts, then another every 0.2 s;
        /// for a press at t=0, deletes land near 0.8, 1.0, 1.2 and so on.
        /// </summary>
        void Update()
        {
            if (!_isPressing)
                return;

            if(_isAutoDelMode)
            {
                if (Time.time - _lastDelTime >= AutoDelDeltaSec)
                {
                    KeyAction();
                    _lastDelTime = Time.time;
                }
            }
            else
            {
                if(Time.time - _pressedStartTime >= DelayPressBeforeContinuousErase)
                {
                    _isAutoDelMode = true;
                    KeyAction();
                    _lastDelTime = Time.time;
                }
            }
        }

        void LateUpdate()
        {
            // Release is checked before the guards below, so holding stops even when the key is
            // not interactable.
            if(_deleteInput.action.WasReleasedThisFrame())
            {
                _isPressing = false;
                _isAutoDelMode = false;
                return;
            }

            if (!IsInteractable())
                return;
            // With a Backspace binding and an active text field, the key does nothing unless the
            // flag allows it or a gamepad was used recently.
            if (_isMappedAsBackspace && InputUtils.IsInputFieldActive() && !_allowIfInputFieldIsActive && !InputUtils.IsGamepadRecentlyUsed(100))
                return;
            if (InputUtils.IsOnScreenKeyboardActive() && !_isOnScreenKeyboardInput)
                return;

            // The pressing flag stops a held press from firing again on every frame.
            if (_deleteInput.action.WasPressedThisFrame() && !_isPressing)
            {
                // A press within 0.2 s of the last accepted press does no delete but still counts
                // as held; for example, accepted at 1.00 and pressed again at 1.15 gives no
                // delete, and the hold timer still runs from 1.00.
                if ((Time.time - _pressedStartTime) > DoubleDeleteSafetyDelta)
                {
                    TriggerAction();

                    // When the action also has a character key binding, TriggerAction runs a
                    // second time one frame later.
                    if (_deleteInput.action.HasInputCharKey())
                        Observable
                                .TimerFrame(1)
                                .Subscribe((_) =>
                                {
                                    TriggerAction();
                                });
                    // Only accepted presses move the start time, which both the debounce and the
                    // hold timer read.
                    _pressedStartTime = Time.time;
                }

                _isPressing = true;
            }
        }

        void OnDisable()
        {
            _isPressing = false;
            _isAutoDelMode = false;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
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
