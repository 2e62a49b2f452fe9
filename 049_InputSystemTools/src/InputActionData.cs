/*
 * ScriptableObject describing one input action for display and lookup. It holds the
 * InputActionReference, a GameText label exposed as a string, the binding group assets the action
 * belongs to, and optionally one composite part with its composite's name. CompositePart and
 * CompositeName line up with the parameters of the InputActionExtensions lookups, which find a
 * part binding by name.
 */
using Tools;
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools
{
    [CreateAssetMenu(menuName = "Scriptables/Input System/Input Action Data")]
    public class InputActionData : ScriptableObject, IControlMapper, IControlName
    {
        [SerializeField] private InputActionReference _action;
        public InputActionReference ActionRef => _action;
        public InputAction Action => _action.action;
        [SerializeField] private GameText _actionText;
        public string Label => _actionText;

        [SerializeField, Tooltip("Define in which group the action is. Manage incompatilibity.")] private InputActionBindingGroup[] _bindingGroups;
        public InputActionBindingGroup[] BindingGroups => _bindingGroups;

        [Header("Composite")]
        [SerializeField, Tooltip("Name of the composite in the InputAction (e.g., 'WASD' or 'ArrowKeys'). Leave empty for single composites.")]
        private string _compositeName;
    
        [SerializeField, Tooltip("Like Up, Down, Right, Left etc.")]
        private string _compositePart;
    
        /// <summary>
        /// Composite as soon as a part is set; the composite name may stay empty, and lookups then
        /// accept that part in any composite.
        /// </summary>
        public bool IsComposite => !string.IsNullOrEmpty(_compositePart);
        public string CompositePart => _compositePart;
        public string CompositeName => _compositeName;
    }
}
