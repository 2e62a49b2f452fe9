/*
 * Asset that pairs a binding group string with a display label and a control match path, all
 * read-only; Label turns the serialized GameText into a string through its explicit cast.
 */
using UnityEngine;
using Tools;

namespace InputSystemTools.Binding
{
    [CreateAssetMenu(menuName = "Scriptables/Input System/Binding Group Data")]
    public class BindingGroupData : ScriptableObject
    {
        [SerializeField] string _bindingGroup = default;
        [SerializeField] GameText _label = default;

        [SerializeField] string _matchPath;

        public string BindingGroup => _bindingGroup;
        public string Label => (string)_label;
        public string MatchPath => _matchPath;
    }
}
