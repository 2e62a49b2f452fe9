/*
 * Formatter asset that puts a configured string in front of the input. For example, 'Note: ' and
 * 'hi' give 'Note: hi'.
 */
using UnityEngine;

namespace Tools
{
    [CreateAssetMenu(menuName = "Scriptables/Text Formatters/Prepend String")]
    internal sealed class PreprendStringTextFormatter : TextFormatter
    {
        [SerializeField]
        private string _before;

        public override string ProcessString(string originalString)
        {
            return _before + originalString;
        }
    }
}
