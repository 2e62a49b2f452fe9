/*
 * Replaces placeholder tokens in text with saved game data: "#KANJI" becomes the unlocked kanji
 * count, and "#PLAYER" and "#RIVAL" become the saved character names. The kanji token is handled
 * first, then both names are substituted in a single Replace call.
 */
using System;
using Japanese;
using SaveSystem;
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Text Formatters/CYRENOTextFormatter")]
public class CYRENOTextFormatter : TextFormatter
{
    [SerializeField] private CharacterNameSavedDataHolder _playerName;

    [SerializeField] private CharacterNameSavedDataHolder _rivalName;
    
    [SerializeField] private WordsSavedDataHolder _wordsSavedData;
    
    public override string ProcessString(string originalString)
    {
        string formattedString = originalString;
        
        // The Contains check skips querying the saved word data when the text has no kanji token.
        if (formattedString.Contains("#KANJI"))
        {
            formattedString = formattedString.Replace("#KANJI", GetKanjiReplacement());
        }

        return formattedString.Replace(("#PLAYER", GetPlayerReplacement()), ("#RIVAL", GetRivalReplacement()));
    }

    private string GetKanjiReplacement()
    {
        // When IsUnityEditor(false) is true, a zero count shows a green "[KanjiNumber]" marker;
        // otherwise the count is printed as-is, zero included.
        if (Utils.IsUnityEditor(false))
        {
            if (_wordsSavedData.GetKanjiUnlockedNumber() != 0)
            {
                return _wordsSavedData.GetKanjiUnlockedNumber().ToString();
            }
            else
            {
                return "<color=green>[KanjiNumber]</color>";
            }
        }
        else
        {
            return _wordsSavedData.GetKanjiUnlockedNumber().ToString();
        }
    }
    
    private string GetPlayerReplacement()
    {
        return _playerName.CharacterName;
    }
    
    private string GetRivalReplacement()
    {
        return _rivalName.CharacterName;
    }
}
