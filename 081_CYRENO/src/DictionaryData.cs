/*
 * Turns tab-separated dictionary rows into DictionaryEntry objects for the game, as a
 * ScriptableObject asset. GenerateDictionary relies on the base class, which calls
 * GenerateDictionaryEntry once per row key. Each row's cells are then read by header name through
 * the Get*Content helpers. A row whose EquivalentWord cell names another key without a leading "*"
 * takes most of its data from that row's entry, and _equivalentsInProgress is shared across those
 * nested builds to stop reference loops. Lesson progress comes from the last word lesson in
 * _gameLessons, and conjugation data comes from the verb or adjective tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Japanese;
using Localization;
using Tools;
using Tools.Interfaces;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Dictionary/Dictionary")]
public class DictionaryData : CSVLocalizedDictionaryData
{
    //all
    private const char TagSeparator = ',';
    private const char SynonymSeparator = ',';
    private const char KanjiSeparator = ',';

    //dictionary
    private const string NATag = "N/A";
    /// <summary>
    /// Splits Word and Furigana cells into parallel parts, for example "A/B" read as "a/b" gives
    /// two sub-words.
    /// </summary>
    private const string MultipleElementSeparator = "/";
    /// <summary>
    /// A leading "*" in the EquivalentWord cell keeps the reference but builds the row from its own
    /// columns. Without it, the row copies the referenced entry.
    /// </summary>
    private const string EquivalentWordReferenceIndicator = "*";

    //headers
    private const string WordHeaderKey = "Word";
    private const string FuriganaHeaderKey = "Furigana";
    private const string Furigana2HeaderKey = "Furigana2";
    private const string PrefectureHeaderKey = "Prefecture";
    private const string CategoryHeaderKey = "Category";
    private const string IsGrammarHeaderKey = "IsGrammar";
    private const string GroupHeaderKey = "Group";
    private const string GroupIndexHeaderKey = "GroupIndex";
    private const string TagHeaderKey = "Tag";
    private const string JLPTHeaderKey = "JLPT";
    private const string KanjiHeaderKey = "Kanji";
    private const string MeaningHeaderKey = "Meaning";
    private const string ConjugationHeaderKey = "Conjugation";
    private const string SynonymHeaderKey = "Synonym";
    private const string EquivalentWordHeaderKey = "EquivalentWord";
    private const string ShortDefinitionHeaderKey = "ShortDefinition";
    private const string KanjiWordHeaderKey = "KanjiWord";

    [Header("Game data")]
    [SerializeField] private WordTagData _informalTag;
    [SerializeField] private DictionaryEntryImagesData _images;
    [SerializeField] private WordTagDataList _tags;
    [SerializeField] private LessonDataList _gameLessons;
    [SerializeField] private ConjugableDictionaryVariable _adjectives;
    [SerializeField] private ConjugableDictionaryVariable _verbs;
    /// <summary>
    /// These keys are dropped by GenerateDictionary(false) and are always flagged as not in a
    /// lesson by GetIsNotInLesson.
    /// </summary>
    [SerializeField, Tooltip("Try to keep this list as small as possible, and take only necessary words here. In vast majority of case, lessons words are enough.")] private string[] _otherWordKeysToInclude;
    [Header("Tags")]
    [SerializeField] private WordTagData _properNounTag;
    [SerializeField] private WordTagData _particleTag;
    [SerializeField] private WordTagData _conjunctionTag;
    [SerializeField] private WordTagData _adverbTag;
    [Header("Others")]
    [SerializeField] private TextFormatter _meaningFormatter;
    [SerializeField] private FuriganaSaveDataHolder _furiganaSaveData;

    /// <summary>
    /// Holds the keys of rows whose equivalent is being resolved right now. A key is added before
    /// the referenced row is built and removed in a finally block, so the set is empty again
    /// between top-level builds.
    /// </summary>
    private readonly HashSet<string> _equivalentsInProgress = new HashSet<string>();

    /// <summary>
    /// Cells within a row are tab-separated, and every content.Split below uses this character.
    /// </summary>
    protected override char Separator => '\t';

    /// <summary>
    /// With includeNotLessonsWord false, every entry whose key is listed in _otherWordKeysToInclude
    /// is left out. With it true, every generated entry is copied over unchanged.
    /// </summary>
    public Dictionary<string, DictionaryEntry> GenerateDictionary(bool includeNotLessonsWord)
    {
        Dictionary<string, DictionaryEntry> dictionary = GenerateDictionary<DictionaryEntry>();

        Dictionary<string, DictionaryEntry> result = new Dictionary<string, DictionaryEntry>();

        foreach (KeyValuePair<string, DictionaryEntry> entry in dictionary)
        {
            if (!includeNotLessonsWord)
            {
                if (!_otherWordKeysToInclude.Contains(entry.Key))
                {
                    result.Add(entry.Key, entry.Value);
                    continue;
                }
            }
            else
            {
                result.Add(entry.Key, entry.Value);
            }
        }

        return result;
    }


    protected override object GenerateDictionaryEntry(string key, string content)
    {
        string[] splitCnt = content.Split(Separator);
        // The raw cell is checked for the "*" before the star is removed. "*abc" gives
        // isEquivalent false with equivalentKey "abc", while "abc" gives isEquivalent true.
        string equivalentKey = GetStringContent(EquivalentWordHeaderKey, splitCnt);
        bool isEquivalent = IsBasedOnEquivalent(equivalentKey);
        equivalentKey = equivalentKey?.Replace(EquivalentWordReferenceIndicator, "");
        if (isEquivalent)
        {
            return GenerateDictionaryEntryFromEquivalent(key, equivalentKey, splitCnt);
        }

        JapaneseWord word = GetWord(splitCnt);
        var imageElement = _images.GetImageElement(key);
        string meaningKey = GetMeaningString(splitCnt);
        string wordKey = key;

        int prefecture = GetPrefecture(splitCnt);
        int group = GetIntContent(GroupHeaderKey, splitCnt);
        string category = GetStringContent(CategoryHeaderKey, splitCnt);
        WordLessonData lastLesson = _gameLessons.GetLastWordLesson();
        string conjugationKey = GetStringContent(ConjugationHeaderKey, splitCnt);
        // Only the exact category strings "verb" and "adjective" get a ConjugableEntry. Every
        // other category gets null, and the entry then has no conjugation-derived tags.
        bool isVerb = category == "verb";
        bool isAdjective = category == "adjective"; //only i-type and naa-type adjectives
        ConjugableEntry conjugableEntry = GetConjugableEntry(conjugationKey, isVerb, isAdjective,
            key, meaningKey, imageElement?.Image);

        var tags = GetTags(splitCnt, conjugableEntry);
        // Tags contributed by the conjugation type or category count here too. So a word can be
        // informal without an Informal value in its own Tag cell.
        var isInformal = tags.Any(t => t.Key == _informalTag.Key);

        LocalizedString shortDefinition = GetShortDefinition(splitCnt);

        return new DictionaryEntry(
            key, 
            wordKey, 
            word, 
            GetMultipleElements(word.Word, word.Reading), 
            prefecture, 
            group,
            GetIntContent(GroupIndexHeaderKey, splitCnt), 
            meaningKey, 
            category,
            tags,
            GetStringContent(JLPTHeaderKey, splitCnt), 
            IsGrammar(splitCnt),
            imageElement?.Image, 
            imageElement?.IsAmbiguous ?? false, 
            GetKanjiReadings(splitCnt),
            GetIsNotInLesson(key, prefecture, group, lastLesson.Prefecture, lastLesson.Group),
            conjugationKey,
            GetSynonyms(splitCnt),
            _meaningFormatter,
            isInformal,
            conjugableEntry,
            shortDefinition,
            equivalentKey, isEquivalent,
            GetKanjiWord(splitCnt),
            _furiganaSaveData);
    }

    /// <summary>
    /// An empty or missing ShortDefinition cell gives null. Any other value is wrapped as a
    /// LocalizedString key without being checked.
    /// </summary>
    private LocalizedString GetShortDefinition(string[] spltCnt)
    {
        string key = GetStringContent(ShortDefinitionHeaderKey, spltCnt);
        if (string.IsNullOrEmpty(key))
        {
            return null;
        }
        else
        {
            return new LocalizedString(key);
        }
    }

    private bool IsBasedOnEquivalent(string equivalentWordKey)
    {
        // Accepts a non-empty key that does not begin with "*". Keys with the star are treated as
        // references only.
        return !equivalentWordKey.IsNullOrEmpty() && !equivalentWordKey.StartsWith(EquivalentWordReferenceIndicator);
    }

    private ConjugableEntry GetConjugableEntry(string conjugationKey, bool isVerb, bool isAdjective, string entryKey, string entryMeaning, Sprite image)
    {
        var dict = GetConjugableDictionary(isVerb, isAdjective);
        if(dict == null)
        {
            return null;
        }
        var entry = dict.Get(conjugationKey);
        // The meaning is stripped of hashtags and passed through WithoutTextInBrakets("note"),
        // then formatted if a formatter is set. Only this conjugation copy is changed, since the
        // entry itself keeps the unformatted meaning key.
        entryMeaning = entryMeaning.WithoutHashTags().WithoutTextInBrakets("note");
        if(_meaningFormatter != null)
        {
            entryMeaning = _meaningFormatter.Format(entryMeaning);
        }
        return ConjugableEntry.From(entry, entryKey, entryMeaning,
            image, _furiganaSaveData);
    }

    private ConjugableDictionaryVariable GetConjugableDictionary(bool isVerb, bool isAdjective)
    {
        // Verb takes priority if both flags are set, though the caller derives them from one
        // category string, so at most one is true.
        if (isVerb)
        {
            return _verbs;
        }
        else if (isAdjective)
        {
            return _adjectives;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns true when the word comes after the last lesson or is listed in
    /// _otherWordKeysToInclude. For example, with the last lesson at prefecture 3 group 2, P3 group
    /// 4 gives true, P3 group 2 gives false and P2 group 9 gives false.
    /// </summary>
    private bool GetIsNotInLesson(string key,int prefecture, int group, int maxPrefecture, int maxGroup)
    {
        if (_otherWordKeysToInclude == null || !_otherWordKeysToInclude.Contains(key))
        {
            if(prefecture > maxPrefecture)
            {
                return true;
            }
            else if(prefecture == maxPrefecture && group > maxGroup)
            {
                return true;
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns null when the referenced key has no row. The referenced row is built through
    /// GenerateDictionaryEntry, so if it is itself an equivalent it is resolved recursively; a
    /// chain that loops back is cut where it meets a row in progress.
    /// </summary>
    private DictionaryEntry GenerateDictionaryEntryFromEquivalent(string wordKey, string equivalentKey, string[] spltCnt)
    {
        // A key absent from the table, or a row already mid-resolution, ends the chain here with
        // null.
        if(GetIndex(equivalentKey) == -1 || !_equivalentsInProgress.Add(wordKey))
        {
            return null;
        }
        DictionaryEntry basedOnEntry;
        try
        {
            string content = GetContent(GetIndex(equivalentKey));
            // If the referenced row points to an equivalent whose key is missing, or back to a row
            // in progress, this cast yields null and the reads of basedOnEntry below throw, so the
            // row is left out of the dictionary.
            basedOnEntry = (DictionaryEntry)GenerateDictionaryEntry(equivalentKey, content);
        }
        finally
        {
            _equivalentsInProgress.Remove(wordKey);
        }

        // The referenced entry's lesson flag is not reused. Lesson membership is recomputed from
        // this row's own prefecture and group.
        WordLessonData lastLesson = _gameLessons.GetLastWordLesson();

        JapaneseWord word = GetWord(spltCnt);
        int prefecture = GetPrefecture(spltCnt);
        int group = GetIntContent(GroupHeaderKey, spltCnt);
        // Keeps this row's own word, furigana, prefecture, group, group index, kanji readings and
        // kanji word. Every other field is taken from the referenced entry, and the equivalent
        // flag is fixed to true.
        return new DictionaryEntry(wordKey, equivalentKey, word, 
            GetMultipleElements(word.Word, word.Reading), prefecture,
            group, GetIntContent(GroupIndexHeaderKey, spltCnt),
            basedOnEntry.Meaning, basedOnEntry.Category,
            basedOnEntry.Tags,
            basedOnEntry.JLPT, basedOnEntry.IsGrammar,
            basedOnEntry.Image, basedOnEntry.IsImageAmbiguous, 
            GetKanjiReadings(spltCnt),
            GetIsNotInLesson(wordKey, prefecture, group, lastLesson.Prefecture, lastLesson.Group),
            basedOnEntry.ConjugationKey,
            basedOnEntry.SynonymKeys, _meaningFormatter, basedOnEntry.IsInformal,
            basedOnEntry.ConjugableEntry,
            basedOnEntry.ShortDefinition, equivalentKey, true,
            GetKanjiWord(spltCnt), _furiganaSaveData);
    }

    private string GetMeaningString(string[] splitCnt)
    {
        return GetLocalizedContent(MeaningHeaderKey, splitCnt);
    }

    private JapaneseWord[] GetMultipleElements(string word, string reading)
    {
        // Returns null for a word without "/", so single words carry no element array.
        if (!word.Contains(MultipleElementSeparator))
        {
            return null;
        }

        var words = word.Split(MultipleElementSeparator);
        // The reading needs at least as many "/" parts as the word. Extra reading parts are
        // ignored, and fewer cause an index error in the loop.
        var readings = reading.Split(MultipleElementSeparator);
        int count = words.Length;
        var elements = new JapaneseWord[count];

        for(int i = 0; i < count; i++)
        {
            elements[i] = new JapaneseWord(words[i], readings[i], null);
        }

        return elements;
    }

    private JapaneseWord GetWord(string[] content)
    {
        return new JapaneseWord(
            GetStringContent(WordHeaderKey, content),
            GetStringContent(FuriganaHeaderKey, content),
            GetStringContent(Furigana2HeaderKey, content));
    }

    private JapaneseWord GetKanjiWord(string[] content)
    {
        string key = GetStringContent(KanjiWordHeaderKey, content);
        if (string.IsNullOrEmpty(key))
        {
            return null;
        }
        // The raw cell text becomes the second JapaneseWord argument, while
        // FuriganaUtils.ExtractWord supplies the first.
        string actualKey = FuriganaUtils.ExtractWord(key);
        return new JapaneseWord(actualKey,
            key, null);
    }

    private bool IsGrammar(string[] content)
    {
        // The comparison is exact and case-sensitive, so "true" or "True" count as false.
        return GetStringContent(IsGrammarHeaderKey, content) == "TRUE";
    }

    private WordTagData[] GetTags(string[] content, ConjugableEntry conjugableEntry)
    {
        // Names are trimmed and empty pieces are dropped. Names that _tags cannot resolve (Get
        // returns null) are silently skipped, so a misspelled tag disappears rather than failing.
        var regularTags = GetStringContent(TagHeaderKey, content).Split(TagSeparator).Select(
            t => t.Trim()).Where(e => !string.IsNullOrEmpty(e)).Select(k => _tags.Get(k)).Where(t => t != null);

        if(conjugableEntry != null)
        {
            regularTags = regularTags.Concat(conjugableEntry.Type.WordTags);
            if(conjugableEntry.Category != null)
            {
                regularTags = regularTags.Concat(conjugableEntry.Category.WordTags);
            }
        }

        // Distinct removes a tag that appears both in the Tag cell and in the conjugation type or
        // category.
        return regularTags.Distinct().ToArray();
    }

    private HashSet<string> GetSynonyms(string[] content)
    {
        // Trimmed, non-empty names are collected into a set, so repeated synonyms collapse to one.
        return GetStringContent(SynonymHeaderKey, content).Split(SynonymSeparator).Select(
            t => t.Trim()).Where(e => !string.IsNullOrEmpty(e)).ToHashSet();
    }

    private int GetPrefecture(string[] content)
    {
        // The "P" prefix is removed before parsing, so "P12" gives 12. An empty or non-numeric
        // cell gives int.MaxValue, which places the word after every lesson in GetIsNotInLesson.
        if (int.TryParse(GetStringContent(PrefectureHeaderKey, content).Replace("P", ""), out int result))
        {
            return result;
        }
        else
        {
            return int.MaxValue;
        }
    }

    private string[] GetKanjiReadings(string[] content)
    {
        string stringContent = GetStringContent(KanjiHeaderKey, content);

        List<string> result = new List<string>();

        foreach (var part in stringContent.Split(KanjiSeparator))
        {
            // Empty pieces and the literal "0" are skipped, so "0" in the Kanji cell yields an
            // empty array.
            if (!string.IsNullOrEmpty(part) && part != "0")
            {
                result.Add(part);
            }
        }

        return result.ToArray();
    }
}
