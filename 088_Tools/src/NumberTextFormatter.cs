/*
 * Formatter asset that hands the string to a culture-based number-formatting extension, forwarding
 * a flag that is on by default.
 */
using UnityEngine;

namespace Tools
{
    [CreateAssetMenu(menuName = "Scriptables/Text Formatters/Numbers")]
    internal sealed class NumberTextFormatter : TextFormatter
    {
        [SerializeField]
        private bool _preventReplaceInBalises = true;

        public override string ProcessString(string originalString)
        {
            return originalString.FormatNumbersToCurrentCulture(_preventReplaceInBalises);
        }
    }
}
