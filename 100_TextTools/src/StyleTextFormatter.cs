/*
 * Text formatter asset that wraps its input in the serialized style. When _removeAllPreviousStyles
 * is set, it first strips the styles already present.
 */
using Tools;
using UnityEngine;

namespace TextTools
{
    [CreateAssetMenu(menuName = "Scriptables/Text Formatters/Style Text Formatter")]
    internal sealed class StyleTextFormatter : TextFormatter
    {
        [SerializeField] private string _style;
        [SerializeField] private bool _removeAllPreviousStyles;

        public override string ProcessString(string originalString)
        {
            if (_removeAllPreviousStyles)
            {
                // Stripping happens before wrapping, so the new style is never removed by it.
                originalString = originalString.RemoveAllStyles();
            }
            return originalString.WithStyle(_style);
        }
    }
}
