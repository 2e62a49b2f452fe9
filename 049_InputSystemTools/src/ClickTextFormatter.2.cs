/*
 * Text formatter asset that replaces every occurrence of the configured token (default "#CLICK")
 * with the library's click prompt, chosen for the PlayerInput currently held by the shared runtime
 * variable.
 */
using System;
using Tools;
using UnityEngine;

namespace InputSystemTools
{
    [CreateAssetMenu(menuName = "Scriptables/Text Formatters/Click Input Text")]
    public class ClickTextFormatter : TextFormatter
    {
        [SerializeField] private InputTextLibrary _library;
        [SerializeField] private string _clickParameterKey = "#CLICK";
        [SerializeField] private PlayerInputVariable _playerInput;

        public override string ProcessString(string originalString)
        {
            return originalString.Replace(_clickParameterKey, _library.GetClickText(_playerInput.Value));
        }
    }
}
