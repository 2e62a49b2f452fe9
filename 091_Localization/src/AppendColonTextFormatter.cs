/*
 * Appends a colon to a label, with a space before it when the current language's culture name
 * starts with "fr-", so "Name" becomes "Name :" in fr-FR and "Name:" elsewhere.
 */
using Tools;
using UnityEngine;

namespace Localization
{
    [CreateAssetMenu(menuName = "Scriptables/Text Formatters/Append Colon")]
    public class AppendColonTextFormatter : TextFormatter
    {
        [SerializeField] private LanguageVariable _currentLanguage;

        public override string ProcessString(string originalString)
        {
            return AppendColon(originalString);
        }

        private string AppendColon(string str)
        {
            if (_currentLanguage.Value.CultureName.StartsWith("fr-"))
            {
                return $"{str} :";
            }
            
            return $"{str}:";
        }
    }
}
