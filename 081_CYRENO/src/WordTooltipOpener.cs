/*
 * Shows a word tooltip for a clicked text link, if the word tooltip option is on. A link ID has
 * the form "t:key", where the letter t picks the dictionary, and several IDs can be joined with
 * commas. Repeated clicks then cycle through them using a click counter. Whether the meaning is
 * shown depends on the saved discovery and conjugation-unlock data, unless that check is turned
 * off.
 */
using System;
using System.Text.RegularExpressions;
using InputSystemTools.Views;
using Japanese;
using TextTools;
using Tooltips;
using Tools;
using Tools.Interfaces;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(TMPLinkSelector))]
public class WordTooltipOpener : MonoBehaviour
{
    private const string TooltipTag = "WordTooltip";
    private const char MultipleKeySeparator = ',';
    private const char DictionaryKeySeparator = ':';
    
    [SerializeField] private float _verticalOffset = 60;
    
    [SerializeField] private bool _dontShowIfWordIsNotKnow = true;
    
    [SerializeField] private TooltipBlueprint _tooltip;

    [SerializeField] private WordsSavedDataHolder _wordSavedData;

    [SerializeField] private ConjugationSaveDataHolder _conjugationSavedData;

    [SerializeField] private JapaneseWordsDictionaries _dictionaries;

    [Tooltip("Optional")]
    [SerializeField] private TextFormatter _titleFormatter;

    [SerializeField] private bool _openAsSubTooltip;

    [SerializeField] private FuriganaSaveDataHolder _furiganaSaveData;
    
    /// <summary>
    /// Counts handled clicks and picks which comma-separated link ID is used next. It is shared by
    /// all links in this text.
    /// </summary>
    private int _selectionCount;
    
    private void Start()
    {
        TMPLinkSelector selector = GetComponent<TMPLinkSelector>();
        selector.OnLinkClicked.Subscribe(OnLinkClicked).AddTo(gameObject);
    }
    
    private void OnLinkClicked(TMPLinkClickInfo selectionInfo)
    {
        if (!GameOptions.Instance.WordTooltip.Value) return;
        ShowWordTooltip(selectionInfo);
        // The counter rises after every handled click, including clicks that exit early.
        _selectionCount++;
    }
    
    private void ShowWordTooltip(TMPLinkClickInfo selectionInfo)
    {
        var linkInfo = selectionInfo.LinkInfo;
        string key = linkInfo.GetLinkID();
        TooltipBuilder builder = TooltipManager.Instance.Create(_tooltip)
            .SetVerticalOffset(_verticalOffset)
            .SetTag(TooltipTag)
            .SetIsSubTooltip(_openAsSubTooltip);
        
        // Only the start of the ID is checked: one ASCII letter, a colon, then word characters, as
        // in "w:neko". IDs that do not match show nothing.
        if (!Regex.IsMatch(key, @"^[a-zA-Z]:[\w]+")) return;
        
        (string wordKey, char tag) = ExtractKeyAndTagFromLinkId(key);
        // A tag of character zero is treated as no tag.
        if (tag == 0)
            return;
    
        // The first letter of the chosen link ID picks which dictionary the key is looked up in.
        IJapaneseWordWithMeaning japaneseWord = _dictionaries.Get(wordKey, tag);
        
        builder.FillTooltipWithJapaneseWord(japaneseWord, IsWordKnown(japaneseWord), _titleFormatter, _furiganaSaveData);

        builder.Show();
    }

    private (string, char) ExtractKeyAndTagFromLinkId(string linkId)
    {
        string[] allLinkIds = linkId.Split(MultipleKeySeparator);
        // For example, with "w:a,c:b", click counts 0, 1 and 2 select "w:a", "c:b" and "w:a".
        string mainLinkId = allLinkIds[_selectionCount % allLinkIds.Length];
        
        string[] splittedLinkId = mainLinkId.Split(DictionaryKeySeparator);
        
        // Returns the text between the first and second colon as the key, and the first character
        // as the tag. A segment without a colon makes the index 1 access throw.
        return (splittedLinkId[1], mainLinkId[0]);
    }
    
    private bool IsWordKnown(IJapaneseWordWithMeaning japaneseWord)
    {
        // With the check disabled, every word counts as known.
        if (_dontShowIfWordIsNotKnow)
        {
            if (japaneseWord is ConjugatedEntry conjugatedWord)
            {
                // A conjugated word is known only if its base word is discovered and its form and
                // type are unlocked.
                if (!_wordSavedData.IsDiscovered(conjugatedWord.WordDictionaryKey) ||
                    !_conjugationSavedData.IsUnlocked(conjugatedWord.Form, conjugatedWord.Type))
                    return false;
            }
            
            if (japaneseWord is DictionaryEntry word)
            {
                // Proper nouns always count as known, and so do discovered words.
                if (!word.IsProperNoun() && !_wordSavedData.IsDiscovered(word.Key))
                {
                    // An undiscovered word that has an equivalent and is not in a lesson takes its
                    // known status from the equivalent word.
                    if (word.HasEquivalent && word.IsNotInLesson)
                    {
                        return _wordSavedData.IsDiscovered(word.EquivalentWordKey);
                    }

                    return false;
                }
            }
        }
        
        return true;
    }
}
