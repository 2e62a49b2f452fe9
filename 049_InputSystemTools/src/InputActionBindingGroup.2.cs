/*
 * Empty asset type whose instances serve only as identifiers for grouping actions.
 */
using UnityEngine;

namespace InputSystemTools
{
    [CreateAssetMenu(menuName = "Scriptables/Input System/Input Actions Binding Group")]
    public class InputActionBindingGroup : ScriptableObject
    {
        
    }
}
