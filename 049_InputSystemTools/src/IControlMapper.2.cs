/*
 * Contract for types that expose a single input action reference.
 */
using UnityEngine.InputSystem;

namespace InputSystemTools
{
    public interface IControlMapper
    {
        InputActionReference ActionRef { get; }
    }
}
