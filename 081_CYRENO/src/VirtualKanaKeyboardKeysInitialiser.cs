/*
 * Lays out a limited virtual kana keyboard for one answer word. Init resets the shared input data,
 * sets its character limit and katakana flag, and fills the keys. GetKeysFromAnswer places each
 * distinct kana of the answer in a fixed-size array, tops it up with distractors from
 * GetOptionalKeys, and sorts it. InitKeyboardkeys then hands that array, slot by slot, to the char
 * keys. Distractors favour unlocked kana that resemble the answer's kana, and their number grows
 * with the saved word count.
 */
using Japanese;
using Japanese.VirtualKeyboards;
using InputSystemTools.VirtualKeyboards;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Tools;
using System;

/// <summary>
/// Initialise a virtual kana keyboard with kana letter of the word passed in argument.
/// It should have all the letters, and others that can be mistaken.
/// </summary>
public class VirtualKanaKeyboardKeysInitialiser : MonoBehaviour
{
    private const int WordThresholdForNewKey = 25;
    protected const int InitAdditionalKeys = 2;
    [SerializeField] private WordsSavedDataHolder _saveWordData = null;
    [SerializeField] private VirtualKeyboard _limitedKanaKeyboard = null;
    [SerializeField] private VirtualKeyboardInputData _keyboardInputData = null;
    [SerializeField] private VirtualKeyboardKanaDataContainer _virtualKeyboardData = null;
    private const float SmallKanaAlpha = 0.8f;

    public void Init(string word)
    {
        _keyboardInputData.Reset();
        _keyboardInputData.SetCharLimit(GetCharLimit(word), true);
        _virtualKeyboardData.SetIsKatakana(word.IsFullKatakana());
        
        InitKeyboardkeys(word);
    }
    
    private int GetCharLimit(string word)
    {
        // When this option hides the length clue, 0 is passed as the limit instead of the word
        // length.
        if(GameOptions.Instance.HideNumberOfCharactersInputClue.Value)
        {
            return 0;
        }

        return word.Length;
    }

    protected virtual int GetNumberOfOptionalKeys()
    {
        var wordsDoneCount = _saveWordData.WordCount;
        // One extra distractor is added per 25 saved words on top of the base 2, so 60 words gives
        // 2 + 2 = 4.
        var newKeys = InitAdditionalKeys + Mathf.FloorToInt(wordsDoneCount / WordThresholdForNewKey);

        return newKeys;
    }

    private void InitKeyboardkeys(string answer)
    {
        var keys = _limitedKanaKeyboard.GetKeys();
        
        var maxKeysForKeyboard = _limitedKanaKeyboard.NCharKeys;

        var optionalKeys = GetNumberOfOptionalKeys();
        
        var kanaForCurrentRun = GetKeysFromAnswer(answer, maxKeysForKeyboard, optionalKeys);

        int index = 0;
        // Only KeyboardCharKey entries consume a slot, so slots follow the char keys in the
        // keyboard's order.
        foreach (var key in keys)
        {
            if (key is not KeyboardCharKey charKey)
            {
                continue;
            }

            var kana = kanaForCurrentRun[index];
            // A '\0' slot was never filled, so its key is disabled. Small kana are drawn at 0.8
            // alpha.
            charKey.Enable(kana != default);
            charKey.SetChar(kanaForCurrentRun[index]);
            charKey.SetAlpha(kana.IsSmallKana() ? SmallKanaAlpha : 1);
            
            index++;
        }
    }

    private char[] GetKeysFromAnswer(string answer, int maxKeysNumber, int optionalKeys)
    {
        // The fill loop below also stops once the array is full, so the answer's own kana always
        // get their slots first.
        optionalKeys = Mathf.Min(optionalKeys, maxKeysNumber);
        var keysForCurrentRun = new char[maxKeysNumber];
        int i = 0;
        foreach (char c in answer.Distinct())
        {
            keysForCurrentRun[i] = c;
            i++;
        }

        var optionalKeysGenerated = GetOptionalKeys(answer, 
            _saveWordData.GetCharKanaUnlocked(), 
            optionalKeys);
        optionalKeysGenerated.Shuffle();
        
        foreach (var kana in optionalKeysGenerated)
        {
            if (i == maxKeysNumber)
            {
                break;
            }

            keysForCurrentRun[i] = kana;
            i++;
        }
        
        keysForCurrentRun.Shuffle();
        
        // Empty slots map to int.MaxValue and go last, and the kana are sorted by char code. For
        // example, the answer ねこ with six slots and two distractors gives four kana in code order
        // followed by two disabled keys.
        keysForCurrentRun = keysForCurrentRun.OrderBy(c =>  c == default ? int.MaxValue : c).ToArray();

        return keysForCurrentRun;
    }

    private static char[] GetOptionalKeys(string answer, HashSet<char> unlockedKana, int n)
    {
        //first, get kana that have similar kana
        var charKanaInWord = answer.Distinct().ToList();
        charKanaInWord.Shuffle();

        List<char> ressemblingKana = new List<char>();
        int count = 0;
        
        //some kana that are extremely ressembling are excluded because they make the task too hard
        HashSet<char> extremelyRessemblingExcludedKana = new HashSet<char>();
        foreach (var c in answer)
        {
            if (JapaneseConstants.ExtremelyRessemblingKanaDictionary.ContainsKey(c))
            {
                extremelyRessemblingExcludedKana.Add(JapaneseConstants.ExtremelyRessemblingKanaDictionary[c]);
            }
        }

        foreach (var kana in charKanaInWord)
        {
            // An answer kana that is itself the extremely resembling partner of another answer
            // kana is skipped as a source of resembling kana.
            if (!extremelyRessemblingExcludedKana.Contains(kana))
            {
                var similarKana = JapaneseConstants.GetRessemblingKana(kana);
                if (similarKana.IsNullOrEmpty())
                {
                    continue;
                }

                // A resembling kana qualifies only if it is unlocked, absent from the answer and
                // not already listed.
                foreach (var c in similarKana)
                {
                    if (unlockedKana.Contains(c))
                    {
                        if (!answer.Contains(c))
                        {
                            if(!ressemblingKana.Contains(c))
                            {
                                ressemblingKana.Add(c);
                                count += 1;
                            }
                        }
                    }
                }
            }
        }

        //if we already have enough kana to reach n characters, pick n from there and stop
        if (count > n)
        {
            // With more candidates than needed, a random n of them are used. At exactly n, the
            // fallback below returns the same set, because those candidates come first.
            ressemblingKana.Shuffle();
            return ressemblingKana.Take(n).ToArray();
        }
        
        //else, add the kana from the character bank to catch the number
        var optionalKana = unlockedKana
            .Where(kana => !kana.IsSmallKana())
            .Except(answer)
            .Except(ressemblingKana)
            .Except(extremelyRessemblingExcludedKana).ToList();
        // The bank adds unlocked, non-small kana that are not in the answer, not already chosen
        // and not banned partners.
        optionalKana.Shuffle();
        
        //put the most ressembling ones first to make it more challenging
        ressemblingKana.AddRange(optionalKana);
        
        // If fewer than n kana are found, fewer come back and the leftover slots stay '\0'.
        return ressemblingKana.Take(n).ToArray();
    }
}
