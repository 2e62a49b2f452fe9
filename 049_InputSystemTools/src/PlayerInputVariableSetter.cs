/*
 * On Awake, stores this object's PlayerInput in the assigned PlayerInputVariable asset, where any
 * reader of that asset can reach it.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools
{
    [RequireComponent(typeof(PlayerInput))]
    public class PlayerInputVariableSetter : MonoBehaviour
    {
        [SerializeField] private PlayerInputVariable _variable;

        private void Awake()
        {
            _variable.SetValue(GetComponent<PlayerInput>());
        }
    }
}
