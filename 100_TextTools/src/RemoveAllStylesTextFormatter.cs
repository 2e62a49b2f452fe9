/*
 * Text formatter asset that returns its input with BBCode markup stripped by the Tools
 * WithoutBBCode extension.
 */
using Tools;
using UnityEngine;

namespace TextTools
{
    [CreateAssetMenu(menuName = "Scriptables/Text Formatters/Remove styles Text Formatter")]
    internal sealed class RemoveAllStylesTextFormatter : TextFormatter
    {
        public override string ProcessString(string originalString)
        {
            return originalString.WithoutBBCode();
        }
    }
}
