/*
 * Validate key that submits the parent input data, either when clicked or when its bound input
 * action is pressed. The action is only checked while the key is interactable, no text field is
 * active unless allowed, and either no on-screen keyboard is active or this key is flagged as
 * on-screen input.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools.VirtualKeyboards
{
    public class KeyboardValidateKey : KeyboardKey, IControlMapper
    {
        [SerializeField] InputActionReference _validateInput = default;
        [SerializeField] bool _isOnScreenKeyboardInput;
        [SerializeField] bool _allowIfInputFieldIsActive;

        VirtualKeyboardInputData _inputData;

        public InputActionReference ActionRef => _validateInput;

        protected override void Awake()
        {
            base.Awake();
            _inputData = GetComponentInParent<VirtualKeyboardInputData>();
            // Enabled here so the per-frame check can see presses of the action.
            _validateInput.action.Enable();
        }

        private void LateUpdate()
        {
            if (!IsInteractable())
                return;
            if (InputUtils.IsInputFieldActive() && !_allowIfInputFieldIsActive)
                return;
            if (InputUtils.IsOnScreenKeyboardActive() && !_isOnScreenKeyboardInput)
                return;

            if (_validateInput.action.WasPressedThisFrame())
                TriggerAction();
        }

        public override void KeyAction()
        {
            _inputData.ValidateInput();
        }
    }
}
