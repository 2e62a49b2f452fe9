/*
 * Shows or hides a target GameObject each time an input action is performed. It subscribes while
 * enabled and enables the action once in Start.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools
{
    internal sealed class ToggleObjectDisplayControlMapper : MonoBehaviour, IControlMapper
    {
        [SerializeField] private InputActionReference _inputRef;
        [SerializeField] private GameObject _object;
        public InputActionReference ActionRef => _inputRef;

        private void Start()
        {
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
            // If the target is this component's own GameObject, hiding it runs OnDisable and
            // removes the handler, so the action cannot show it again.
            _object.SetActive(!_object.activeSelf);
        }
    }
}
