/*
 * Text formatter asset that chains other formatters in array order, feeding each one's Format
 * output into the next and returning the last result.
 */
using UnityEngine;

namespace Tools
{
    [CreateAssetMenu(menuName = "Scriptables/Text Formatters/Combined")]
    internal sealed class CombinedTextFormatters : TextFormatter
    {
        [SerializeField]
        private TextFormatter[] _formatters;

        public override string ProcessString(string originalString)
        {
            var editedString = originalString;
            // With an empty array the input comes back unchanged.
            foreach (var f in _formatters)
            {
                editedString = f.Format(editedString);
            }
            return editedString;
        }
    }
}
