/*
 * Pairs an InputActionAsset with the string key under which its binding overrides are saved and
 * loaded.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools.Binding
{
    [CreateAssetMenu(menuName = "Scriptables/Input System/Input Actions Data")]
    public class InputActionsData : ScriptableObject
    {
        [SerializeField] private string _key;
        [SerializeField] private InputActionAsset _actions;
        public InputActionAsset Actions => _actions;
        public string Key => _key;
    }
}
