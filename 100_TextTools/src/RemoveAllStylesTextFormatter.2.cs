/*
 * Formatter asset that returns the input with its BBCode markup stripped by
 * Tools.StringExtensions.WithoutBBCode.
 */
using Tools;
using UnityEngine;

namespace TextTools {
    
    [CreateAssetMenu(menuName = "Scriptables/Text Formatters/Remove styles Text Formatter")]
    internal sealed class RemoveAllStylesTextFormatter : TextFormatter {
        public override string ProcessString(string originalString) {
            return Tools.StringExtensions.WithoutBBCode(originalString);
        }
    }
}
