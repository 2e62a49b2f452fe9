/*
 * Replaces every <sentence=key> marker with the example sentence's text, an optional speaker audio
 * link, and the sentence's meaning on the next line in the Meaning style. Markers with unknown
 * keys stay as written.
 */
using System.Text.RegularExpressions;
using Japanese;
using TextTools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Text Formatters/Insert Exemple Sentence")]
public class InsertExempleSentenceTextFormatter : Tools.TextFormatter
{
    private const string Pattern = "<sentence=(.*?)>";
    [SerializeField] private ExempleSentencesDictionary _exempleSentences;

    [SerializeField] private AudioInTextFormatter _audioFormatter;
    
    [SerializeField] private bool _withAudio = true;
    
    public override string ProcessString(string originalString)
    {
        MatchCollection matchs = Regex.Matches(originalString, Pattern);
        foreach (Match match in matchs) 
        {
            // A successful match of this pattern always has two groups, so this skip only guards.
            if (match.Groups.Count < 2) continue;
            string originalText = match.Groups[0].Value;
            string key = match.Groups[1].Value;

            ExempleSentence exemple = _exempleSentences.Get(key); 
            // All copies of the same marker are replaced together on its first match.
            if(exemple != null) originalString = originalString.Replace(originalText, GetExempleSentenceText(exemple));
        }
        
        return originalString;
    }

    private string GetExempleSentenceText(ExempleSentence exempleSentence)
    {
        string text = exempleSentence.GetText();
        if (_withAudio) text += _audioFormatter.Format($"<audio=sentence:{exempleSentence.Key}> </audio>");
        string meaning = exempleSentence.Meaning.WithStyle(TextStyle.Meaning);
        // For example, sentence text "S" with meaning "M" becomes "S<speaker link><br>M" when
        // audio is on.
        return text + "<br>" + meaning;
    }
}
