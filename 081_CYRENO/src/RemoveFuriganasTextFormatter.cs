/*
 * Removes formatted furigana from text by passing it to FuriganaUtils.HideFormattedFurigana.
 */
using TextTools;
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Text Formatters/Remove Furigana Text Formatter")]
internal sealed class RemoveFuriganasTextFormatter : TextFormatter
{
    public override string ProcessString(string originalString)
    {
        return Japanese.FuriganaUtils.HideFormattedFurigana(originalString);
    }
}
