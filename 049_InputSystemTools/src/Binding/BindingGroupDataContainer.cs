/*
 * Component that holds one BindingGroupData asset so other code can read it from a scene object
 * through GetBindingGroup.
 */
using UnityEngine;

namespace InputSystemTools.Binding
{
    public sealed class BindingGroupDataContainer : MonoBehaviour
    {
        [SerializeField] BindingGroupData _bindingGroup = default;

        public BindingGroupData GetBindingGroup() => _bindingGroup;
    }
}
