/*
 * A text formatter that rewrites each tooltip tag in a string as styled, linked text. The regex
 * captures the key and the visible text. Both captures are put into the replacement pattern as $1
 * and $2, and Regex.Replace fills them in for each match.
 */
using System.Text.RegularExpressions;
using JetBrains.Annotations;
using Tools;
using TextTools;
using UnityEngine;

namespace Tooltips
{
    [CreateAssetMenu(menuName = "Scriptables/Text Formatters/Tooltip Link")]
    [UsedImplicitly]
    public class TooltipLinkFormatter : TextFormatter
    {
        /// <summary>
        /// A link id is this prefix followed by the tag's key.
        /// </summary>
        public const string LinkPrefix = "localization-";
        [SerializeField] private string _tooltipStyle = "Tooltip";

        /// <summary>
        /// The key cannot contain whitespace or '&gt;'. The text must be non-empty and cannot
        /// contain '&lt;', so a tag with markup inside its text does not match and is left
        /// unchanged.
        /// </summary>
        private const string Pattern = "<tooltip key=([^\\s>]+)>([^<]+)</tooltip>";

        public override string ProcessString(string originalString)
        {
            // For example, <tooltip key=hp>Health</tooltip> becomes "Health" with the tooltip
            // style applied, linked to "localization-hp".
            var replacement = "$2".WithStyle(_tooltipStyle).Link($"{LinkPrefix}$1");
            return Regex.Replace(originalString, Pattern, replacement);
        }
    }
}
