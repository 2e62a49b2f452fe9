/*
 * Text formatter asset that returns the input string followed by the string form of one configured
 * GameText.
 */
using UnityEngine;

namespace Tools
{
    [CreateAssetMenu(menuName = "Scriptables/Text Formatters/Append Game Text")]
    internal sealed class AppendGameTextFormatter : TextFormatter
    {
        [SerializeField]
        private GameText _text;

        public override string ProcessString(string originalString)
        {
            return originalString + _text.ToString();
        }
    }
}
