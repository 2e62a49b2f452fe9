/*
 * Empty ScriptableObject asset type; InputActionData lists instances of it in BindingGroups.
 */
using UnityEngine;

namespace InputSystemTools
{
    [CreateAssetMenu(menuName = "Scriptables/Input System/Input Actions Binding Group")]
    public class InputActionBindingGroup : ScriptableObject
    {
        
    }
}
