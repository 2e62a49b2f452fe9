/*
 * Builds the special thanks credit text once on Start: a localized heading, a blank line, then
 * every listed name in bold, one per line. Names are sorted with the default string comparer.
 */
using System.Linq;
using Ralvizo.Localization;
using Ralvizo.TextTools;
using Ralvizo.Tools;

public class SpecialThanksListText : BasicText
{
    [UnityEngine.SerializeField] private StringArrayDataHolder _specialThanksList;

    private void Start()
    {
        SetText(GetText());
    }

    private string GetText()
    {
        var builder = new System.Text.StringBuilder();

        builder.AppendLine(new LocalizedString("Credits/SpecialThanks/2"));
        builder.AppendLine(""); // line return

        foreach (var specialThanksName in _specialThanksList.Value.OrderBy(s => s))
        {
            builder.AppendLine(specialThanksName.Bold());
        }

        return builder.ToString();
    }
}
