/*
 * Submits the current input through the parent input data when the key is triggered on screen or
 * its Input System action is pressed.
 */
using UnityEngine;
using UnityEngine.InputSystem;
namespace InputSystemTools.VirtualKeyboards
{
    public class KeyboardValidateKey : KeyboardKey, IControlMapper
    {
        public InputActionReference ActionRef => _validateInput;
        [SerializeField] private InputActionReference _validateInput;
        [SerializeField] private bool _isOnScreenKeyboardInput;
        [SerializeField] private bool _allowIfInputFieldIsActive;
        private VirtualKeyboardInputData _inputData;


        protected override void Awake()
        {
            base.Awake();
            _inputData = GetComponentInParent<VirtualKeyboardInputData>();
            // The action is enabled in Awake so that WasPressedThisFrame can report presses. It is
            // not disabled in this class.
            _validateInput.action.Enable();
        }


        private void LateUpdate()
        {
            if (!IsInteractable())
            {
                return;
            }
            // While a text input field has focus, the action is ignored unless this key opts in,
            // so the field keeps its own submit handling.
            if (InputUtils.IsInputFieldActive() && !_allowIfInputFieldIsActive)
            {
                return;
            }
            // While the on-screen keyboard is active, only keys flagged as on-screen keyboard
            // input respond.
            if (InputUtils.IsOnScreenKeyboardActive() && !_isOnScreenKeyboardInput)
            {
                return;
            }
            if (_validateInput.action.WasPressedThisFrame())
            {
                TriggerAction();
            }
        }


        public override void KeyAction()
        {
            _inputData.ValidateInput();
        }
    }
}
