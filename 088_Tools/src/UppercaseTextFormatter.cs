/*
 * Formatter asset that upper-cases the input with invariant-culture rules, so the result does not
 * depend on the player's locale.
 */
using UnityEngine;

namespace Tools
{
    [CreateAssetMenu(menuName = "Scriptables/Text Formatters/Upper Case")]
    internal sealed class UpperCaseTextFormatter : TextFormatter
    {
        public override string ProcessString(string originalString)
        {
            return originalString.ToUpperInvariant();
        }
    }
}
