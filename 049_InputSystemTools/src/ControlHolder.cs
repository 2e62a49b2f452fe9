/*
 * MonoBehaviour exposing an Inspector-assigned InputActionReference through ActionRef for
 * IControlMapper.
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
