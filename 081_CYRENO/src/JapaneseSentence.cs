/*
 * Parses a sentence string made of pieces joined by '|' into blocks, and renders it back as plain
 * text, as readings, or as rich display text. The constructor builds one JapaneseSentenceBlock per
 * piece and moves parasite blocks to the end. Every rendering method walks that block array in
 * order and skips parasite blocks. The raw string is kept as well, so Replace and
 * WithoutFixedBlocks build new sentences from text instead of changing this one. Word lookups go
 * through each block's GetJapaneseWord, which caches the resolved entry on the block.
 */
using System;
using System.Linq;
using System.Text;
using Japanese;
using UnityEngine;

/// <summary>
/// Example 
/// 新|ゆ|することがた|く|い|まし|て
/// _originalStr is the raw string 
/// </summary>
public class JapaneseSentence
{
    /// <summary>
    /// JapaneseSentenceUtils.GenerateBlock puts this character in front of every generated block,
    /// so a sentence built by joining such blocks splits into an empty first piece followed by the
    /// blocks.
    /// </summary>
    public const char Separator = '|';
    
    /// <summary>
    /// Holds the non-parasite blocks in source order, followed by the parasite blocks in source
    /// order.
    /// </summary>
    private readonly JapaneseSentenceBlock[] _blocks;
    private readonly string _originalStr;

    public JapaneseSentenceBlock[] GetBlocks()
    {
        // Returns the internal array itself, so writing into it changes this sentence's blocks.
        return _blocks;
    }
    public int Lenght => _blocks.Length;
    public string OriginalString => _originalStr;

    /// <summary>
    /// - does not count parasite, whitespace or punctuation block
    /// Is the number of block we can move in the displayed sentence.
    /// When this number is 3 we have 3! = 6 possible combinations for the user
    /// </summary>
    public int MoveableBlockCount
    {
        get
        {
            int result = 0;
            foreach (var block in _blocks)
            {
                // IsFixed is already true for punctuation blocks, so the punctuation test adds
                // nothing here. Example: "$私|は|行く|<br>|*で" counts only は and 行く, giving 2.
                if (!block.IsFixed() && !block.IsParasite() && !block.IsPunctuation() && !block.IsWhiteSpace())
                {
                    result++;
                }
            }

            return result;
        }
    }
    
    public JapaneseSentence(string sentence)
    {
        _originalStr = sentence;
        _blocks = InitBlocks(sentence);
    }

    /// <summary>
    /// An empty or null sentence yields no blocks, so every rendering method returns an empty
    /// string for it.
    /// </summary>
    private JapaneseSentenceBlock[] InitBlocks(string sentence)
    {
        if (string.IsNullOrEmpty(sentence))
        {
            return Array.Empty<JapaneseSentenceBlock>();
        }

        // OrderBy is a stable sort and false orders before true, so the parasite blocks move to
        // the end and every group keeps its original relative order.
        return sentence.Split(Separator)
            .Select(b => new JapaneseSentenceBlock(b))
            .ToArray()
            // Parasite before conjugated words that get triggered before the "reference word" to not be triggered incorrectly
            .OrderBy(b => b.IsParasite())
            .ToArray();
    }

    public bool IsLongSentence(JapaneseWordsDictionaries dictionaries)
    {
        // The length is measured on the plain text, which has no parasite blocks, no indicators
        // and no furigana; 30 or more characters counts as long.
        return ToString(dictionaries).Length >= 30;
    }

    public string ToString(JapaneseWordsDictionaries dictionaries) => GenerateStringFromBlock(dictionaries, false, null, false);
    public string ToReadingOnlyString(JapaneseWordsDictionaries dictionaries)
    {
        // We dont use GenerateStringFromBlock because the blocks can ha multiple elements and they should be displayed
        // as a big block. Eg given the block : "{04}ぶ|{05}つ|{02}か|{03}ら|{00}な|{06}い" and the sentence is really "ぶつからない"
        // it should be displayed "ぶつから" and "な" and "い" in 3 different linked blocks
        
        StringBuilder sb = new StringBuilder();
        foreach (var block in _blocks)
        {
            if (!block.IsParasite())
            {
                // A mapped block gives its entry's Reading, and an unmapped block gives its plain
                // text. Parasite blocks are left out, as in the other renderings.
                IJapaneseWordWithMeaning japaneseWord = block.GetJapaneseWord(dictionaries);
                if (japaneseWord != null)
                {
                    sb.Append(japaneseWord.Reading);
                }
                else
                {
                    sb.Append(block.ToString());
                }
            }
        }

        return sb.ToString();
    }

    public override string ToString() =>
        ToString(JapaneseWordsDictionariesSingletonContainer.Instance.Data);
    
    /// <summary>
    /// Passing withFurigana fills the nullable override, so the null furigana save data is never
    /// consulted.
    /// </summary>
    public string ToDisplayString(bool withFurigana, IJapaneseWordWithMeaning highlightedWord = null,
        bool withLinks = true, bool withColor = true) => 
        ToDisplayString(JapaneseWordsDictionariesSingletonContainer.Instance.Data, null, withFurigana, highlightedWord,
            withLinks, withColor);
    
    /// <summary>
    /// When withFuriganaOverride is null, each block decides furigana by calling ShouldHaveFurigana
    /// on furiganaSaveData, so it must be non-null in that case.
    /// </summary>
    public string ToDisplayString(FuriganaSaveDataHolder furiganaSaveData, bool? withFuriganaOverride = null,
        IJapaneseWordWithMeaning highlightedWord = null,
        bool withLinks = true, bool withColor = true) => 
        ToDisplayString(JapaneseWordsDictionariesSingletonContainer.Instance.Data, furiganaSaveData, withFuriganaOverride, highlightedWord, withLinks, withColor);

    public string ToDisplayString(JapaneseWordsDictionaries dictionaries, FuriganaSaveDataHolder furiganaSaveData,
        bool? withFuriganaOverride = null, IJapaneseWordWithMeaning highlightedWord = null,
        bool withLinks = true, bool withColor = true) =>
        GenerateStringFromBlock(dictionaries, true, furiganaSaveData, withFuriganaOverride, highlightedWord,
            withLinks, withColor);
    
    public string ToDisplayString(JapaneseWordsDictionaries dictionaries,bool withFurigana, IJapaneseWordWithMeaning highlightedWord = null,
        bool withLinks = true, bool withColor = true) => 
        GenerateStringFromBlock(dictionaries, true, null, withFurigana, highlightedWord, withLinks, withColor);
    
    /// <summary>
    /// With displayString false, each block's ToString is used (indicators removed, furigana
    /// hidden, BBCode stripped), and the furigana, highlight, link and color arguments are ignored.
    /// </summary>
    private string GenerateStringFromBlock(JapaneseWordsDictionaries dictionaries, bool displayString, FuriganaSaveDataHolder furiganaSaveData,
        bool? withFuriganaOverride = null, IJapaneseWordWithMeaning highlightedWord = null, 
        bool withLinks = true, bool withColor = true)
    {
        StringBuilder sb = new StringBuilder();
        foreach (var block in _blocks)
        {
            if (!block.IsParasite())
            {
                sb.Append(displayString
                    ? block.ToDisplayString(dictionaries, furiganaSaveData, withFuriganaOverride, highlightedWord,
                        withLinks, withColor)
                    : block.ToString());
            }
        }

        return sb.ToString();
    }

    public JapaneseSentence Replace(DictionaryEntry entry, string newStr)
    {
        int index = 0;
        bool found = false;
        // Splits the raw string again instead of using _blocks, because _blocks is reordered; the
        // index found here is valid in raw order. Each piece gets a temporary block only to test
        // its relation to the entry.
        var splitSentence = _originalStr?.Split(Separator) ?? Array.Empty<string>();
        foreach (var blockStr in splitSentence)
        {
            if (new JapaneseSentenceBlock(blockStr).IsRelatedToWord(entry))
            {
                found = true;
                break;
            }

            index++;
        }

        if (!found)
        {
            // When no piece relates to the entry, the same instance is returned rather than a
            // copy.
            return this;   
        }
        
        // Only the first related piece is replaced, and newStr replaces the whole piece,
        // indicators included.
        splitSentence[index] = newStr;

        return new JapaneseSentence(string.Join(Separator.ToString(), splitSentence));
    }

    public IJapaneseWordWithMeaning FindFirstWordRelatedToEntry(DictionaryEntry entry, JapaneseWordsDictionaries dictionaries)
    {
        // Searches the reordered array, so a non-parasite block related to the entry is found
        // before a parasite block related to the same entry.
        JapaneseSentenceBlock block = GetBlocks().FirstOrDefault(b => b.IsRelatedToWord(entry));
        if (block != null)
        {
            return block.GetJapaneseWord(dictionaries);
        }

        return null;
    }

    public IJapaneseWordWithMeaning FindFirstWordRelatedToEntryKey(string wordKey, JapaneseWordsDictionaries dictionaries)
    {
        JapaneseSentenceBlock block = GetBlocks().FirstOrDefault(b => b.IsRelatedToWordKey(wordKey));
        if (block != null)
        {
            return block.GetJapaneseWord(dictionaries);
        }

        return null;
    }

    /// <summary>
    /// Return a copy of the sentence without the block that are "setup" to be fixed(indicated with a $)
    /// </summary>
    public JapaneseSentence WithoutFixedBlocks()
    {
        // Joins the pieces in _blocks order, so parasite pieces end up after all others in the new
        // raw string. Only '$' is stripped; every other indicator is kept.
        string newStr = string.Join(Separator.ToString(),
            _blocks.Select(b => b.GetOriginalStringWithoutFixedBlock()));
        return new JapaneseSentence(newStr);
    }
}
