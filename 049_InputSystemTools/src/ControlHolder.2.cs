/*
 * Scene component that exposes a serialized action reference through IControlMapper, so other code
 * can read which action it maps.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools
{
    public class ControlHolder : MonoBehaviour, IControlMapper
    {
        [SerializeField] private InputActionReference _action;
        public InputActionReference ActionRef => _action;
    }
}
