/*
 * Asset menu entry for a shared runtime slot holding a PlayerInput.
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
