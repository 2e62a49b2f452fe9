using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Japanese;
using TextTools;
using Tools;
using UnityEngine;

/// <summary>
/// Example : given string at index 1 in |新|ゆ|することがた|く|い|まし|て :
/// 
/// originalStr is the raw string Eg : "ゆ"
/// 
/// The ToString is the same but remove the potential indicators
/// 
/// The whole block display string is something more complex like :
/// displayedString is : """<color=#1872c7><u><link="uK01083,1">訪ね</link></u></color><color=#1872c7><u><link="uK01083,1">た</link></u></color>"""
/// </summary>
public class JapaneseSentenceBlock
{
    public string OriginalString => _originalStr;
    
    private const char FixedPositionIndicator = '$';
    private const char ParasiteIndicator = '*';
    
    // Eg. [\d\w]*で * can have multiple occurence
    private const string MultipleElementIndicatorRegexp = @"{[\d\w]*}";
    
    
    //Eg : 知る~w:K01062~, -> Full match(index 0) : ~w:K01062~ -> First group(index1) 'w', Second group(index2) : 'K01062' -> -> a,~,w,:, K01062,~, [\d\w]*
    private const string KeyRegexp = @"~(\w):([\d\w]*)~";
    
    //Eg for をしながら string : \*[\d\w]*\* "*K01062*" -> a,*,[\d\w]*,*
    private const string CorrespondingElementKeyRegexp = @"\*[\d\w]*\*";
    
    private const char MuteIndicator = '`';

    private readonly string _originalStr;
    private IJapaneseWordWithMeaning _entry;
    
    private readonly string _entryKey;
    private readonly char _dictionaryTag;
    private readonly string _guid;
    
    private readonly string[] _correspondingElementsKeys;
    public readonly bool IsPartOfMultipleEntry;
    public string[] CorrespondingElementsKeys => _correspondingElementsKeys;

    /// <summary>
    /// Gives one entry per {..} group marker; a marker that is not an integer, such as {e1}, gives
    /// -1. When there is no marker it returns null, not an empty array.
    /// </summary>
    public int[] GetGroupIndexes()
    {
         MatchCollection matches = Regex.Matches(_originalStr, MultipleElementIndicatorRegexp);
         int matchesCount = matches.Count;
         if (matchesCount == 0)
         {
             return null;
         }

         int[] intMatches = new int[matchesCount];
         for (int i = 0; i < matchesCount; i++)
         {
             if (int.TryParse(matches[i].Value.Replace("{", "").Replace("}", ""), out int parsedValue))
             {
                 intMatches[i] = parsedValue;
             }
             else
             {
                 intMatches[i] = -1;
             }
         }

         return intMatches;
    }

    public JapaneseSentenceBlock(string block)
    {
        _originalStr = block;
        // Used as the link id for blocks that have no dictionary word, so each block gets its own
        // clickable id.
        _guid = Guid.NewGuid().ToString().Replace("e", "");
        
        // Punctuation blocks keep a null key, tag and corresponding keys and are never part of a
        // multiple entry, so every key lookup treats them as unrelated.
        if (!IsPunctuation())
        {
            (_entryKey, _dictionaryTag) = ExtractDictionaryKey(_originalStr);
            _correspondingElementsKeys = ExtractCorrespondingElementKeys(_originalStr);
            IsPartOfMultipleEntry = IsRelatedToAnotherBlock(_originalStr);
        }
    }

    public override string ToString()
    {
        return ToWordString();
    }

    private string ToWordString()
    {
        return FuriganaUtils.HideFurigana(RemoveIndicators(_originalStr))
            .WithoutBBCode();    
    }

    public string ToDisplayString(JapaneseWordsDictionaries dictionaries,bool withFurigana, 
        IJapaneseWordWithMeaning highlightedWord = null, bool withLink = true, bool withColor = true) => 
        ToDisplayString(dictionaries, null, withFurigana, highlightedWord, withLink, withColor);

    public string ToDisplayString(JapaneseWordsDictionaries dictionaries, FuriganaSaveDataHolder furiganaSaveData,
        bool? withFuriganaOverride = null, IJapaneseWordWithMeaning highlightedWord = null,
        bool withLink = true, bool withColor = true)
    {
        IJapaneseWordWithMeaning japaneseWordWithMeaning = GetJapaneseWord(dictionaries);

        // An explicit override wins; otherwise the per-word setting decides, and that call also
        // runs when the word is null.
        bool withFurigana = withFuriganaOverride ?? furiganaSaveData.ShouldHaveFurigana(japaneseWordWithMeaning);
        
        
        string str = "";
        
        // Colorize withValidatedMatch
        if (japaneseWordWithMeaning != null)
        {
            // The word's own colour is turned off whenever a word is highlighted, so the highlight
            // style is the only colour shown.
            str = japaneseWordWithMeaning.ToDisplayString(
                withFurigana,
                withColor && highlightedWord == null
                );
            
            // Add link to the multiple matches
            if (IsPartOfMultipleEntry)
            {

                const char wordTag = 'w';
                // All blocks of a group share one link id made from their corresponding keys, for
                // example "w:K1,w:K2", so tapping any of them picks the whole group.
                string str1 = string.Join(",", _correspondingElementsKeys.Select(k => $"{wordTag}:{k}"));
                str = str.ReplaceLinkId(str1);
            }
            
            if (IsRelatedToWord(highlightedWord))
            {
                str = str.WithStyle(TextStyle.WordElement);
            }
        }
        else
        {
            str = RemoveIndicators(_originalStr);
            if (withFurigana)
            {
                str = FuriganaUtils.FormatAllFurigana(str, true);
            }
            else
            {
                str = FuriganaUtils.HideFurigana(str);
            }

            if (!IsPunctuation())
            {
                // Punctuation gets no link and so cannot be clicked.
                str = str.Link(_guid);
            }
        }

        if (!withLink)
        {
            str = str.RemoveAllLinks();
        }

        // Punctuation is left breakable so lines can wrap after it; the other blocks are kept
        // whole.
        return IsPunctuation() ? str : str.NonBreaking();
    }



    public bool IsRelatedToWord(IJapaneseWordWithMeaning japaneseWord)
    {
        if (japaneseWord == null)
        {
            return false;
        }

        return IsRelatedToWordKey(japaneseWord.Key);
    }
    
    public bool IsRelatedToWordKey(string wordKey)
    {
        if (string.IsNullOrEmpty(wordKey))
        {
            return false;
        }

        // Blocks in a group match only through their corresponding keys, never through their own
        // entry key.
        if (!IsPartOfMultipleEntry && wordKey == _entryKey)
        {
            return true;
        }
        
        if (_correspondingElementsKeys != null &&_correspondingElementsKeys.Contains(wordKey))
        {
            return true;
        }

        return false;
    }

    private string RemoveIndicators(string blockStr)
    {
        // The order matters: markers and keys go first, then the single indicator characters, so a
        // '*' inside *K..* is removed together with its key.
        return Regex.Replace( // Remove KeyRegexp 知る~w:K01062~ -> 知る
                Regex.Replace( // Remove CorrespondingElementKeyRegexp に*K01062* -> に
                    Regex.Replace( // Remove MultipleElementIndicatorRegexp {e1}で -> で
                        blockStr,
                        MultipleElementIndicatorRegexp, ""),
                    CorrespondingElementKeyRegexp, ""),
                KeyRegexp
            , "")
            .Replace(FixedPositionIndicator.ToString(), "")
            .Replace(ParasiteIndicator.ToString(), "")
            .Replace(MuteIndicator.ToString(), "");
    }

    /// <summary>
    /// Remove the fixed indicator '$' : $ 私|$ は で$ す -> 私 は で す
    /// </summary>
    public string GetOriginalStringWithoutFixedBlock()
    {
        return _originalStr.Replace(FixedPositionIndicator.ToString(), "");
    }

    public IJapaneseWordWithMeaning GetSingleDictionaryEntry(IEnumerable<IJapaneseWordWithMeaning> entries,
        bool useCache = true)
    {
        // The cache ignores the entries argument; pass useCache false to look the word up again in
        // a different list.
        if (_entry != null && useCache)
        {
            return _entry;
        }
        
        if (entries == null || IsNotRelatedToAnyWord())
        {
            return null;
        }

        _entry = entries.FirstOrDefault(e => e.Key == _entryKey);

        return _entry;
    }
    
    public IJapaneseWordWithMeaning GetJapaneseWord(JapaneseWordsDictionaries dictionaries, bool useCache = true)
    {
        // The cached word is returned even when another dictionaries object is passed, and a null
        // result is never cached.
        if (_entry != null && useCache)
        {
            return _entry;
        }
        
        if (dictionaries == null || IsNotRelatedToAnyWord())
        {
            return null;
        }

        _entry = dictionaries.Get(_entryKey, _dictionaryTag);

        return _entry;
    }
    
    /// <summary>
    /// Example str  :ゆ~w:K12345~ -> K12345 extracted key, 'w' dictionary tag
    /// Example str  :ゆ~c:K12345~ -> K12345 extracted key, 'c' dictionary tag
    /// Example str  :ゆ has no key -> empty string, '\0'
    /// </summary>
    private (string, char) ExtractDictionaryKey(string str)
    {
        Match singleMatch = Regex.Match(str, KeyRegexp);
        
        // A match needs at least "~x:~", which is four characters, so any real match passes; this
        // check mostly rejects the no-match case, whose Length is 0.
        if (singleMatch.Length < 3)
        {
            return ("", '\0');
        }
        
        return (singleMatch.Groups[2].Value, singleMatch.Groups[1].Value[0]);
    }

    public string[] ExtractDictionaryEntryKeys()
    {
        // Corresponding keys come first; otherwise only a 'w'-tagged key is reported, and keys
        // with other tags give null.
        if (!_correspondingElementsKeys.IsNullOrEmpty())
        {
            return _correspondingElementsKeys;
        }
        
        var (key, tag) = ExtractDictionaryKey(_originalStr);
        if (tag == 'w')
        {
            return new[] { key };
        }

        return null;
    }

    /// <summary>
    /// Eg :  ~c:K12345~ -> true ; ~w:K12345~ -> true ; ~K12345~ -> false(because it doesnt have a dictionary tag)
    /// </summary>
    public bool HasPresetKey()
    {
        return Regex.Match(_originalStr, KeyRegexp).Length >= 3;
    }

    /// <summary>
    /// Return true if the block in the sentence has a group indicator and is linked to other blocks
    /// Eg {0}ゆ|{1}き -> ゆ is related to き and vice versa
    /// </summary>
    private bool IsRelatedToAnotherBlock(string str)
    {
        return Regex.Matches(str, MultipleElementIndicatorRegexp).Count > 0;
    }

    /// <summary>
    /// Example str with 3 block relation ship :
    /// 
    /// _であった~w:K00153~*K01303**K01865**K04110*_ -> K01303, K01865, K04110 index
    /// _|さら|に*K01303**K01865**K04110*_ -> no index
    /// </summary>
    private string[] ExtractCorrespondingElementKeys(string str)
    {
        MatchCollection matches = Regex.Matches(str, CorrespondingElementKeyRegexp);

        if (matches.Count == 0)
        {
            return null;
        }

        return matches.Select(match => match.Value.Replace("*", "")).ToArray();
    }
    
    
    public bool IsNewLine()
    {
        // The whole block is checked for the tag, so text such as "あ<br>" also counts as a new
        // line and therefore as punctuation.
        return _originalStr.Contains("<br>");
    }

    public bool IsWhiteSpace()
    {
        return string.IsNullOrWhiteSpace(_originalStr?.Trim());
    }

    private bool IsLocutorMarker()
    {
        // The full-width colon marks a speaker label, which is handled like punctuation.
        return _originalStr.EndsWith("：");
    }
    
    public bool IsPunctuation()
    {
        return IsNewLine() || _originalStr.IsJapanesePunctuation() || IsLocutorMarker();
    }

    /// <remarks>
    /// The block cannot be linked ! they wont be clickable and have touch insensitive text
    /// </remarks>
    public bool IsFixed()
    {
        return HasIndicator(FixedPositionIndicator) || IsPunctuation();
    }

    public bool IsParasite()
    {
        return HasIndicator(ParasiteIndicator);
    }

    public bool IsMuteBlock()
    {
        return _originalStr.Contains(MuteIndicator);
    }

    public bool IsEmpty()
    {
        return IsWhiteSpace();
    }

    private bool HasIndicator(char indicator)
    {
        // The indicator must be the first character: "$私" is fixed but "私$" is not.
        return _originalStr.StartsWith(indicator);
    }
    
    /// <summary>
    /// Example str  :ゆ~w:K12345~ is list(so considered as a word) -> K12345
    /// Example str  :ゆ~c:K12345~ is list(so considered as a chara) -> K12345
    /// Example str  :ゆ is not a list -> empty string
    /// </summary>
    public (string, char) GetWordKey()
    {
        return (_entryKey, _dictionaryTag);
    }

    public bool IsNotRelatedToAnyWord()
    {
        return string.IsNullOrEmpty(_originalStr) || string.IsNullOrEmpty(_entryKey);
    }

    public bool IsMappedWithWord()
    {
        return !string.IsNullOrEmpty(_entryKey);
    }
}
