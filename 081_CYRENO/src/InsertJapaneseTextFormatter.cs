/*
 * Replaces every <japaneseText=key> marker with the localized Japanese text for that key,
 * optionally followed by a speaker audio link with ID "japaneseText:key". Unknown keys leave the
 * marker untouched.
 */
using System.Text.RegularExpressions;
using TextTools;
using Tools;
using Tools.Interfaces;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Text Formatters/Insert Japanese Text")]
public class InsertJapaneseTextFormatter : Tools.TextFormatter
{
    private const string Pattern = "<japaneseText=(.*?)>";
    [SerializeField] private GameTextDictionaryVariable _japaneseTextDictionary;

    [SerializeField] private AudioInTextFormatter _audioFormatter;
    
    [SerializeField] private bool _withAudio = true;
    
    public override string ProcessString(string originalString)
    {
        MatchCollection matchs = Regex.Matches(originalString, Pattern);
        foreach (Match match in matchs) 
        {
            if (match.Groups.Count < 2) continue;
            string originalText = match.Groups[0].Value;
            string key = match.Groups[1].Value;

            IGameText japaneseText = _japaneseTextDictionary.GetText(key); 
            // String.Replace substitutes every occurrence of this exact marker, so repeats are
            // handled once.
            if(japaneseText != null) originalString = originalString.Replace(originalText, GetReplacementText(japaneseText));
        }
        
        return originalString;
    }
    
    private string GetReplacementText(IGameText japaneseText)
    {
        string text = japaneseText.GetText();
        if (_withAudio) text += _audioFormatter.Format($"<audio=japaneseText:{japaneseText.Key}> </audio>");
        return text;
    }
}
