/*
 * Asset that pairs an input action asset with a key; the save holder appends "_binding" to this
 * key to name the stored overrides.
 */
using Tools;
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools.Binding
{
    [CreateAssetMenu(menuName = "Scriptables/Input System/Input Actions Data")]
    public class InputActionsData : ScriptableObject
    {
        [SerializeField] string _key;
        [SerializeField] InputActionAsset _actions = default;

        public InputActionAsset Actions => _actions;
        public string Key => _key;
    }
}
