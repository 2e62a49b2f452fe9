/*
 * A ScriptableObject asset, made from the editor's asset menu, that stores a binding group name, a
 * label and a match path and exposes each one read-only. Label converts the serialized GameText to
 * a string.
 */
using UnityEngine;
using Tools;



using UniRx;
using UnityEngine.InputSystem;
using UnityEngine.EventSystems;

namespace InputSystemTools.Binding
{
    [CreateAssetMenu(menuName = "Scriptables/Input System/Binding Group Data")]
    public class BindingGroupData : ScriptableObject
    {
        [SerializeField] private string _bindingGroup;
        [SerializeField] private GameText _label;
        [SerializeField] private string _matchPath;

        public string BindingGroup => _bindingGroup;
        public string Label => _label;
        public string MatchPath => _matchPath;
    }
}
