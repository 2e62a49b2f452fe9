/*
 * Space key that appends a space to the parent input data, and also reacts to the physical space
 * bar when the input data allows it.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools.VirtualKeyboards
{
    public class KeyboardSpaceKey : KeyboardKey
    {
        VirtualKeyboardInputData _inputData;

        protected override void Awake()
        {
            base.Awake();
            _inputData = GetComponentInParent<VirtualKeyboardInputData>();
        }

        private void LateUpdate()
        {
            if (!_inputData.AllowPhysicalKeyboardSupport || !IsInteractable())
                return;

            if (InputUtils.IsInputFieldActive())
                return;

            // Fully qualified because the inherited Keyboard field would hide the type; current is
            // null when no keyboard is present.
            var keyboard = UnityEngine.InputSystem.Keyboard.current;
            if (keyboard == null)
                return;
            if (keyboard.spaceKey.wasPressedThisFrame)
                TriggerAction();
        }

        public override void KeyAction()
        {
            _inputData.AppendSpace();
        }
    }
}
