/*
 * On Awake, publishes the sibling PlayerInput, which RequireComponent guarantees, into the shared
 * variable; readers see it only after this has run.
 */
using UniRx;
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
