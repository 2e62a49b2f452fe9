/*
 * Formatter asset that surrounds the input with the string forms of two configured GameText
 * values, one placed before it and one after.
 */
using UnityEngine;

namespace Tools
{
    [CreateAssetMenu(menuName = "Scriptables/Text Formatters/Wrap Game Text")]
    internal sealed class WrapGameTextFormatter : TextFormatter
    {
        [SerializeField]
        private GameText _before, _after;

        public override string ProcessString(string originalString)
        {
            return _before.ToString() + originalString + _after.ToString();
        }
    }
}
