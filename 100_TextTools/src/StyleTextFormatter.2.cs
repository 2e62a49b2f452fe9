/*
 * Formatter asset that applies the configured _style to the input, optionally after stripping
 * every style already present.
 */
using Tools;
using UnityEngine;

namespace TextTools {
    [CreateAssetMenu(menuName = "Scriptables/Text Formatters/Style Text Formatter")]
    internal sealed class StyleTextFormatter : TextFormatter {
        [SerializeField] private string _style;
        [SerializeField] private bool _removeAllPreviousStyles;
        
        public override string ProcessString(string originalString) {
            var str = originalString;
            // When the flag is off, the existing styles are kept and the new style is added on top
            // of them.
            if (_removeAllPreviousStyles)
                str = str.RemoveAllStyles();
            
            return str.WithStyle(_style);
        }
    }
}
