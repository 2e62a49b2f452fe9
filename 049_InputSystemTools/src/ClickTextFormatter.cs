/*
 * Replaces every occurrence of the click placeholder, #CLICK by default, with the click text that
 * the input-text library returns for the current player input value.
 */
using Tools;
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools {
    [CreateAssetMenu(menuName = "Scriptables/Text Formatters/Click Input Text")]
    public class ClickTextFormatter : TextFormatter {

        [SerializeField] private string _clickParameterKey = "#CLICK";

        [SerializeField] InputTextLibrary _library;

        [SerializeField] private PlayerInputVariable _playerInput;

        public override string ProcessString(string originalString) {
            return originalString.Replace(_clickParameterKey, _library.GetClickText(_playerInput.Value));
        }

    }

}
