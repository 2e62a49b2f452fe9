/*
 * MonoBehaviour that forwards ActionRef, CompositePart and CompositeName from its assigned
 * InputActionData; each getter reads _action, so it must be assigned.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools
{
    public class InputActionHolder : MonoBehaviour, IControlMapper, IControlName
    {
        [SerializeField] private InputActionData _action;
        public InputActionReference ActionRef => _action.ActionRef;
        public InputActionData ActionData => _action;
        public string CompositePart => _action.CompositePart;
        public string CompositeName => _action.CompositeName;
    
    }
}
