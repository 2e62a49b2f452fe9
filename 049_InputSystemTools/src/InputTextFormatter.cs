/*
 * Replaces every occurrence of a configured placeholder with the localized text for one input
 * action. The text is looked up in the input-text library against the current player input value
 * each time ProcessString runs.
 */
using Tools;
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools {
    [CreateAssetMenu(menuName = "Scriptables/Text Formatters/Input Text")]
    public class InputTextFormatter : TextFormatter {

        [Tooltip("Key to replace in the original string. For instance CTRL_MOVE")]
        [SerializeField] private string _parameterKey;

        [SerializeField] private InputActionReference _inputAction;

        [SerializeField] private PlayerInputVariable _playerInput;

        [SerializeField] private InputTextLibrary _inputTextLibrary;

        /// <summary>
        /// Forwarded unchanged as the third argument of the library lookup.
        /// </summary>
        [SerializeField] private bool _clickIsAlsoPossible;

        public override string ProcessString(string originalString) {

            string replace = GetInputString();
            // An empty _parameterKey makes string.Replace throw ArgumentException.
            return originalString.Replace(_parameterKey, replace);
        }

        private string GetInputString() {
            return _inputTextLibrary.GetCurrentClickOrPressedLocalizedInputText(_inputAction.action, _playerInput.Value, _clickIsAlsoPossible);
        }
    }

}
