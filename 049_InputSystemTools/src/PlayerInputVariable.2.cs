/*
 * Shared asset holding a runtime PlayerInput reference, filled by PlayerInputVariableSetter and
 * read by ClickTextFormatter.
 */
using Tools;
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools
{
    [CreateAssetMenu(menuName = "Scriptables/Variables/PlayerInput")]
    public class PlayerInputVariable : RuntimeVariable<PlayerInput>
    {
        
    }
}
