/*
 * Formatter asset that replaces tags such as <localization=key> with the text found for that key
 * in a GameText dictionary variable.
 */
using System.Text.RegularExpressions;
using UnityEngine;

namespace Tools
{
    [CreateAssetMenu(menuName = "Scriptables/Text Formatters/Insert Game Text")]
    public class InsertGameTextFormatter : TextFormatter
    {
        [SerializeField]
        private string _baliseKey = "localization";

        [SerializeField]
        private GameTextDictionaryVariable _localizationData;

        /// <summary>
        /// The lazy match stops at the first '&gt;', so
        /// '&lt;localization=a&gt;&lt;localization=b&gt;' yields the keys 'a' and 'b'. The tag name
        /// is inserted as a regex fragment, so any special characters in it keep their regex
        /// meaning.
        /// </summary>
        private string Pattern => $"<{_baliseKey}=(.*?)>";

        public override string ProcessString(string originalString)
        {
            var matches = Regex.Matches(originalString, Pattern);

            foreach (Match match in matches)
            {
                if (match.Groups.Count >= 2)
                {
                    var placeholder = match.Groups[0].Value;
                    var key = match.Groups[1].Value;

                    var text = _localizationData.GetText(key);

                    // A key with no text leaves its tag in the output. Replace swaps every copy of
                    // the same tag at once, so a repeated tag is fully handled by its first match.
                    if (text != null)
                    {
                        originalString = originalString.Replace(placeholder, text.GetText());
                    }
                }
            }
            return originalString;
        }
    }
}
