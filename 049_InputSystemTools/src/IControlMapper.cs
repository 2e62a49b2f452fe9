/*
 * Contract for components that expose the input action reference they respond to.
 */
using UnityEngine.InputSystem;

namespace InputSystemTools
{
    public interface IControlMapper
    {
        InputActionReference ActionRef { get; }
    }
}
