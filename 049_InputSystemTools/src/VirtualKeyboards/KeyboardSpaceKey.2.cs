/*
 * Appends a space to the parent input data, either on screen or when the physical space bar is
 * pressed. The physical path needs physical keyboard support turned on and no text input field in
 * focus.
 */
using UnityEngine;
using UnityEngine.InputSystem;
namespace InputSystemTools.VirtualKeyboards
{
    public class KeyboardSpaceKey : KeyboardKey
    {
        private VirtualKeyboardInputData _inputData;

        protected override void Awake()
        {
            base.Awake();
            _inputData = GetComponentInParent<VirtualKeyboardInputData>();
        }


        private void LateUpdate()
        {
            if (!_inputData.AllowPhysicalKeyboardSupport || !IsInteractable())
            {
                return;
            }


            if (InputUtils.IsInputFieldActive())
            {
                return;
            }

            var kb = global::UnityEngine.InputSystem.Keyboard.current;
            if (kb == null)
            {
                return;
            }
            if (kb.spaceKey.wasPressedThisFrame)
            {
                TriggerAction();
            }
        }


        public override void KeyAction()
        {
            // This goes through ProcessCharInput, so the double-input filter, character
            // replacement, trimming and the char limit all apply to the space.
            _inputData.AppendSpace();
        }
    }
}
