/*
 * Scene component that points to an InputActionData asset. Its IControlMapper ActionRef forwards
 * to that asset's action reference.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools
{
    public class InputActionHolder : MonoBehaviour, IControlMapper
    {
        [SerializeField] private InputActionData _action;
        public InputActionReference ActionRef => _action.ActionRef;
        public InputActionData ActionData => _action;
    }
}
