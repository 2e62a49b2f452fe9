/*
 * Replaces every <tag=key> marker, where the tag name is configurable, with the matching
 * conjugated word's text, optionally followed by a speaker audio link.
 */
using System.Text.RegularExpressions;
using Japanese;
using Tools;
using Tools.Interfaces;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Text Formatters/Insert Conjugated Word")]
public class InsertConjugatedWordTextFormatter : TextFormatter
{
    [SerializeField] private ConjugatedEntriesDictionaryVariable _dictionary;

    [SerializeField] private AudioInTextFormatter _audioFormatter;

    [Tooltip("Tag used to identify the word in the text <myTag=MyWordKey>")]
    [SerializeField] private string _tag = "adjective";
    
    [SerializeField] private bool _withAudio = true;
    
    /// <summary>
    /// For example, with _tag "adjective", "&lt;adjective=hot&gt;" matches and captures the key
    /// "hot".
    /// </summary>
    private string Pattern => $"<{_tag}=(.*?)>";
    
    public override string ProcessString(string originalString)
    {
        MatchCollection matchs = Regex.Matches(originalString, Pattern);
        foreach (Match match in matchs) 
        {
            // A match always has the whole-match group plus one capture, so this skip is a guard
            // only.
            if (match.Groups.Count < 2) continue;
            string originalText = match.Groups[0].Value;
            string key = match.Groups[1].Value;

            ConjugatedEntry word = _dictionary.Get(key); 
            // Replace swaps every copy of the exact marker at once, so a repeated marker is
            // handled on its first match. Markers whose key is not found stay in the text.
            if(word != null) originalString = originalString.Replace(originalText, GetReplacementText(word));
        }
        
        return originalString;
    }
    
    private string GetReplacementText(IGameText word)
    {
        string text = word.GetText();
        // The audio ID is "tag:key", for example "adjective:hot". The audio formatter turns it
        // into a speaker link whose visible text is a single space.
        if (_withAudio) text += _audioFormatter.Format($"<audio={_tag}:{word.Key}> </audio>");
        return text;
    }
}
