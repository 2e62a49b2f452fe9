/*
 * Toggles an assigned GameObject's active state each time the referenced input action is
 * performed.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools
{
    internal sealed class ToggleObjectDisplayControlMapper : MonoBehaviour, IControlMapper
    {
        [SerializeField] private InputActionReference _inputRef;
        public InputActionReference ActionRef => _inputRef;
        [SerializeField] private GameObject _object;
        
        private void Start()
        {
            // The action is enabled once here; the performed handler is attached earlier, in
            // OnEnable.
            _inputRef.action.Enable();
        }

        private void OnEnable()
        {
            // Paired with the removal in OnDisable, so toggling only happens while this component
            // is enabled.
            _inputRef.action.performed += Trigger;
        }

        private void OnDisable()
        {
            _inputRef.action.performed -= Trigger;
        }

        private void Trigger(InputAction.CallbackContext context)
        {
            // Flips activeSelf, so the object's own flag changes even while a parent keeps it
            // hidden.
            _object.SetActive(!_object.activeSelf);
        }
    }
}
