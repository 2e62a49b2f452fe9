/*
 * A component that lets a scene object carry one BindingGroupData asset reference and return it.
 */
using UnityEngine;

namespace InputSystemTools.Binding
{
    public sealed class BindingGroupDataContainer : MonoBehaviour
    {
        [SerializeField] private BindingGroupData _bindingGroup;


        public BindingGroupData GetBindingGroup() => _bindingGroup;
    }
}
