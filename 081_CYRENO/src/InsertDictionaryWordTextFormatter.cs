/*
 * Replaces every <word=key> marker with the dictionary word's text, optionally followed by a
 * speaker audio link. Each distinct marker is looked up once, and markers with unknown keys are
 * left unchanged.
 */
using System.Text.RegularExpressions;
using Japanese;
using Tools;
using Tools.Interfaces;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Text Formatters/Insert Dictionary Word")]
public class InsertDictionaryWordTextFormatter : TextFormatter
{
    private const string Pattern = "<word=(.*?)>";
    [SerializeField] private JapaneseWordDictionary _dictionary;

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

            IGameText word = _dictionary.GetText(key); 
            // Replace swaps all copies of the same marker, so duplicates are resolved by the first
            // matching pass.
            if(word != null) originalString = originalString.Replace(originalText, GetReplacementText(word));
        }
        
        return originalString;
    }
    
    private string GetReplacementText(IGameText word)
    {
        string text = word.GetText();
        // The audio link ID is "w:key". The audio formatter renders it as a speaker sprite after a
        // space.
        if (_withAudio) text += _audioFormatter.Format($"<audio=w:{word.Key}> </audio>");
        return text;
    }
}
