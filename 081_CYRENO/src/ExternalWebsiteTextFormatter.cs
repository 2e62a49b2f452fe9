/*
 * Appends the external-website label in parentheses to the text and wraps the whole result in the
 * configured style, which defaults to "Website".
 */
using TextTools;
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Text Formatters/External Website")]
public class ExternalWebsiteTextFormatter : TextFormatter
{
    [SerializeField] private GameText _externalWebsiteText;

    [SerializeField] private string _style = "Website";
    
    public override string ProcessString(string originalString)
    {
        return $"{originalString} ( {_externalWebsiteText} )".WithStyle(_style);
    }
}
