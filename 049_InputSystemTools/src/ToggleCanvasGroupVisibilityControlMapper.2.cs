/*
 * Toggles a CanvasGroup's visibility each time an input action is performed. Alpha flips between 0
 * and 1, while interactivity and raycast blocking are left unchanged.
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
            // GetComponentInParent also checks this object itself, so a CanvasGroup on this object
            // takes precedence.
            _canvasGroup = GetComponentInParent<CanvasGroup>();
            _inputRef.action.Enable();
        }

        private void OnEnable()
        {
            _inputRef.action.performed += Trigger;
        }

        private void OnDisable()
        {
            _inputRef.action.performed -= Trigger;
        }

        private void Trigger(InputAction.CallbackContext context)
        {
            // Any partial alpha, such as 0.5, counts as visible and becomes 0.
            _canvasGroup.alpha = _canvasGroup.alpha > 0 ? 0 : 1;
        }
    }
}
