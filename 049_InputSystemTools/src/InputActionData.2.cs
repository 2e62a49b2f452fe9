/*
 * Asset that bundles one input action reference with its localized label and the binding groups it
 * belongs to. Action and Label read through to the referenced action and the converted text.
 */
using Tools;
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools
{
    [CreateAssetMenu(menuName = "Scriptables/Input System/Input Action Data")]
    public class InputActionData : ScriptableObject
    {
        [SerializeField] private InputActionReference _action;
        public InputActionReference ActionRef => _action;
        public InputAction Action => _action.action;
        [SerializeField] private GameText _actionText;
        public string Label => _actionText;
        [SerializeField, Tooltip("Define in which group the action is. Manage incompatilibity.")]
        private InputActionBindingGroup[] _bindingGroups;
        public InputActionBindingGroup[] BindingGroups => _bindingGroups;

    }
}
