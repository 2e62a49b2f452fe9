/*
 * Switches the CanvasGroup found from this object upward between hidden and fully visible each
 * time the referenced input action is performed.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools
{
    internal sealed class ToggleCanvasGroupVisibilityControlMapper : MonoBehaviour, IControlMapper
    {
        [SerializeField] private InputActionReference _inputRef;
        public InputActionReference ActionRef => _inputRef;
        private CanvasGroup _canvasGroup;

        private void Start()
        {
            _canvasGroup = GetComponentInParent<CanvasGroup>();
            // Enables the action here; OnEnable runs before Start, so the handler is already
            // attached.
            _inputRef.action.Enable();
        }

        private void OnEnable()
        {
            // Attached in OnEnable and removed in OnDisable, so a disabled component does not
            // react.
            _inputRef.action.performed += Trigger;
        }

        private void OnDisable()
        {
            _inputRef.action.performed -= Trigger;
        }

        private void Trigger(InputAction.CallbackContext context)
        {
            // Any visible alpha, e.g. 0.5, becomes 0; only exactly 0 becomes 1.
            _canvasGroup.alpha = _canvasGroup.alpha > 0 ? 0 : 1;
        }
    }
}
