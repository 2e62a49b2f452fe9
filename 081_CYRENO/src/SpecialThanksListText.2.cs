/*
 * On Start, fills the text with a localized heading and a blank line, then every special-thanks
 * name in bold, one per line. OrderBy sorts a new sequence with the current culture's string
 * comparison and leaves the held array unchanged.
 */
using System.Linq;
using System.Text;
using Localization;
using TextTools;
using Tools;
using UnityEngine;

public class SpecialThanksListText : BasicText
{
    [SerializeField] private StringArrayDataHolder _specialThanksList;
    
    private void Start()
    {
        SetText(GetText());
    }

    private string GetText()
    {
        StringBuilder builder = new StringBuilder();
        builder.AppendLine(new LocalizedString("Credits/SpecialThanks/2"));
        builder.AppendLine("");
        foreach (string name in _specialThanksList.Value.OrderBy(s => s))
        {
            builder.AppendLine(name.Bold());
        }
        return builder.ToString();
    }
}
