/*
 * Holds the user's dictionary filter and sort choices and applies them to an array of entries.
 * Apply chains seven predicates: proper-noun hiding, grammar/vocabulary, JLPT, tags, mastery,
 * learning status and text search. Each predicate passes everything when its selection is empty.
 * The survivors are then sorted. Sort type and order are read from IntOption settings on
 * construction and written back by their setters, while the other selections live only on this
 * object. With a search string set, a relevance score reorders the result and the chosen sort
 * breaks ties.
 */
using Tools; using UITools.Animation; using System.Collections; using System.Collections.Generic; using System; using System.Linq; using UnityEngine; using UnityEngine.UI; using UnityEngine.EventSystems; using System.Collections.ObjectModel;

using Japanese;
using Dialogue;
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections;
using Tools.Enums;
using System.Text.RegularExpressions;

public class DictionaryEntryFilter
{
    public string Search { get; private set; }
    public List<string> JLPTLevels { get; private set; }
    public List<int> Masteries { get; private set; }
    public bool IsGrammar { get; private set; }
    public bool IsVocabulary { get; private set; }
    public List<WordTagData> Tags { get; private set; }
    public List<LearningStatus> LearningStatusList { get; private set; }
    public Sorting SortingType { get; private set; }
    public SortingOrder SortingOrder { get; private set; }

    /// <summary>
    /// Search text and sorting are not counted, so typing a search alone leaves the filter reported
    /// as inactive.
    /// </summary>
    public bool IsActive => JLPTLevels.Count > 0 || Tags.Count > 0 || Masteries.Count > 0 || LearningStatusList.Count > 0 || IsGrammar || IsVocabulary;

    /// <summary>
    /// Matches bracketed tokens such as [#word]: a hash followed by letters, digits or underscores,
    /// possibly none. It is used to limit grammar-entry meaning searches to keywords.
    /// </summary>
    private const string KeywordPattern = @"\[#[\d\w]*\]";

    /// <summary>
    /// Discovered and Desc are passed as the starting values for these stored options.
    /// </summary>
    private readonly IntOption _sortingTypeOption = new("dictionary_sorting_type", (int)Sorting.Discovered);
    private readonly IntOption _sortingOrderOption = new("dictionary_sorting_order", (int)SortingOrder.Desc);

    private readonly LearningWordsSaveDataHolder _wordSavedData;
    private readonly bool _dontShowProperNouns;

    /// <summary>
    /// Values are stored as ints in the option, so reordering these members changes how saved
    /// settings are read back.
    /// </summary>
    public enum Sorting
    {
        Mastery,
        Discovered,
        ReviewDueDate,
        Alphabetical
    }

    /// <summary>
    /// All selection lists start empty and both category flags start false, so a new filter passes
    /// every entry until a selection is added.
    /// </summary>
    public DictionaryEntryFilter(LearningWordsSaveDataHolder wordSavedData)
    {
        _wordSavedData = wordSavedData;
        SortingType = (Sorting)_sortingTypeOption.Value;
        SortingOrder = (SortingOrder)_sortingOrderOption.Value;
        Search = "";
        Masteries = new List<int>();
        JLPTLevels = new List<string>();
        IsGrammar = false;
        IsVocabulary = false;
        Tags = new List<WordTagData>();
        LearningStatusList = new List<LearningStatus>();
    }

    public void SetSearch(string search)
    {
        // Lowercased once here because the search helpers compare it against lowercased entry
        // text. A null argument throws.
        Search = search.ToLower();
    }

    public void SetIsGrammar(bool isGrammar)
    {
        IsGrammar = isGrammar;
    }

    public void SetIsVocabulary(bool isVocabulary)
    {
        IsVocabulary = isVocabulary;
    }

    public void SetSorting(Sorting sorting)
    {
        SortingType = sorting;
        // Writing the option keeps the choice for the next filter built from the same option key.
        _sortingTypeOption.Value = (int)sorting;
    }

    public void SetSortingOrder(SortingOrder sortingOrder)
    {
        SortingOrder = sortingOrder;
        _sortingOrderOption.Value = (int)sortingOrder;
    }

    private readonly Func<DictionaryEntry, bool, bool> ProperNounsFilter = (DictionaryEntry entry, bool dontShow) =>
    {
        return !dontShow || !entry.IsProperNoun();
    };

    /// <summary>
    /// When both flags are equal (both off or both on), every entry passes. Otherwise only entries
    /// whose IsGrammar equals the grammar flag pass. For example, grammar on and vocabulary off
    /// keeps only grammar entries.
    /// </summary>
    private readonly Func<DictionaryEntry, bool, bool, bool> GrammarVocabularyFilter = (DictionaryEntry entry, bool isGrammar, bool isVocabulary) =>
    {
        return isGrammar == isVocabulary || isGrammar == entry.IsGrammar;
    };

    /// <summary>
    /// An empty search passes everything. Otherwise the first hit, in the listed order (short
    /// definition, word, meaning, tags, conjugated forms), keeps the entry.
    /// </summary>
    private readonly Func<DictionaryEntry, string, string, string, bool> SearchFilter = (DictionaryEntry entry, string search, string searchHiragana, string searchKatakana) =>
    {
        return string.IsNullOrEmpty(search)
            || ShortMeaningContainsSearch(entry, search)
            || JapaneseWordContainsSearch(entry.Word, search, searchHiragana, searchKatakana)
            || MeaningContainsSearch(entry, search)
            || TagContainsSearch(entry, search)
            || ConjugatedFormsContainsSearch(entry, search, searchHiragana, searchKatakana);
    };

    /// <summary>
    /// With any level selected, proper nouns never pass. Other entries pass when their stored
    /// mastery equals one of the selected levels.
    /// </summary>
    private readonly Func<DictionaryEntry, List<int>, LearningWordsSaveDataHolder, bool> MasteryFilter = (DictionaryEntry entry, List<int> masteries, LearningWordsSaveDataHolder wordsavedData) =>
    {
        if (masteries.Count == 0)
        {
            return true;
        }

        if (entry.IsProperNoun())
        {
            return false;
        }

        var masteryLevel = wordsavedData.GetMasteryLevel(entry.Key);

        foreach (var mastery in masteries)
        {
            if (masteryLevel == mastery)
            {
                return true;
            }
        }
        return false;
    };

    private readonly Func<DictionaryEntry, List<string>, bool> JLPTLevelFilter = (DictionaryEntry entry, List<string> jlptLevels) =>
    {
        // Requires an exact string match against one of the selected levels.
        return jlptLevels.Count == 0 || jlptLevels.Contains(entry.JLPT);
    };

    private readonly Func<DictionaryEntry, List<WordTagData>, bool> TagFilter = (DictionaryEntry entry, List<WordTagData> tags) =>
    {
        // Selected tags combine as OR: one shared tag is enough to keep the entry.
        return tags.Count == 0 || tags.Any(tag => entry.Tags.Contains(tag));
    };

    /// <summary>
    /// Uses HasFlag, so an entry passes when its status contains every bit of at least one selected
    /// status. With proper nouns it behaves like the mastery filter.
    /// </summary>
    private readonly Func<DictionaryEntry, List<LearningStatus>, LearningWordsSaveDataHolder, bool> LearningStatusFilter = (DictionaryEntry entry, List<LearningStatus> learningStatusList, LearningWordsSaveDataHolder wordsavedData) =>
    {
        if (learningStatusList.Count == 0)
        {
            return true;
        }

        if (entry.IsProperNoun())
        {
            return false;
        }

        var learningStatus = wordsavedData.GetLearningStatus(entry.Key);
        foreach (LearningStatus status in learningStatusList)
        {
            if (learningStatus.HasFlag(status))
            {
                return true;
            }
        }
        return false;
    };

    public DictionaryEntry[] Apply(DictionaryEntry[] originalList)
    {
        // The kana forms of the search are computed once here instead of once per entry.
        var searchHiragana = Search.ToHiragana();
        var searchKatakana = Search.ToKatakana();

        // Where is lazy, so the predicates only run when ToArray materialises the sorted result,
        // and they read the selection lists at that moment.
        var filteredList = originalList
                            .Where(entry => ProperNounsFilter(entry, _dontShowProperNouns))
                            .Where(entry => GrammarVocabularyFilter(entry, IsGrammar, IsVocabulary))
                            .Where(entry => JLPTLevelFilter(entry, JLPTLevels))
                            .Where(entry => TagFilter(entry, Tags))
                            .Where(entry => MasteryFilter(entry, Masteries, _wordSavedData))
                            .Where(entry => LearningStatusFilter(entry, LearningStatusList, _wordSavedData))
                            .Where(entry => SearchFilter(entry, Search, searchHiragana, searchKatakana));

        return SortFilter(filteredList, Search, searchHiragana, searchKatakana).ToArray();
    }

    /// <summary>
    /// For ReviewDueDate the mapping is inverted: Asc sorts deadlines descending and Desc sorts
    /// them ascending, so the default Desc lists reviewable and soonest-due words first. Discovered
    /// keeps the input order for Asc and reverses it for Desc. Any unlisted enum value also
    /// reverses.
    /// </summary>
    private IEnumerable<DictionaryEntry> SortFilter(IEnumerable<DictionaryEntry> entries, string search, string searchHiragana, string searchKatakana)
    {
        bool isOrderAscending = SortingOrder == SortingOrder.Asc;

        var mainSorting = SortingType switch
        {
            Sorting.ReviewDueDate => isOrderAscending ? entries.OrderByDescending(e => ExtractReviewDeadlineForSorting(e))
                                                            : entries.OrderBy(e => ExtractReviewDeadlineForSorting(e)),
            Sorting.Mastery => isOrderAscending ? entries.OrderBy(e => _wordSavedData.GetMasteryLevel(e.Key))
                                                        : entries.OrderByDescending(e => _wordSavedData.GetMasteryLevel(e.Key)),
            Sorting.Alphabetical => isOrderAscending ? entries.OrderBy(e => e.Word.Reading)
                                                                : entries.OrderByDescending(e => e.Word.Reading),
            Sorting.Discovered => isOrderAscending ? entries
                                                        : entries.Reverse(),
            _ => entries.Reverse(),
        };

        // OrderBy is stable, so entries with equal relevance keep their main-sort order. For
        // example, two exact matches (score 0) stay in mastery order, ahead of every prefix match
        // (score 1).
        return string.IsNullOrEmpty(search)
            ? mainSorting
            : mainSorting.OrderBy(entry => GetSearchRelevanceScore(entry, search, searchHiragana, searchKatakana));
    }

    /// <summary>
    /// Takes the best, lowest score across the word, romaji, short definition and meaning, and
    /// across the reading checked against the raw, hiragana and katakana search. An entry with no
    /// direct hit, such as one matched only through a tag or a conjugated form, gets 4 and sorts
    /// last.
    /// </summary>
    private static int GetSearchRelevanceScore(DictionaryEntry entry, string search, string searchHiragana, string searchKatakana)
    {
        var word = entry.Word;
        string w    = word.Word.ToLower();
        string read = word.Reading.ToLower();
        string rom  = word.Romanji.ToLower();
        // Stays null for entries without a short definition, which ScoreTextMatch treats as no
        // match.
        string sd   = entry.ShortDefinition?.ToString().ToLower();
        string mean = entry.GetMeaning(false, true, false).ToLower();

        int? best = null;
        best = BestScore(best, ScoreTextMatch(w,    search));
        best = BestScore(best, ScoreTextMatch(rom,  search));
        best = BestScore(best, ScoreTextMatch(read, search));
        best = BestScore(best, ScoreTextMatch(read, searchHiragana));
        best = BestScore(best, ScoreTextMatch(read, searchKatakana));
        best = BestScore(best, ScoreTextMatch(sd,   search));
        best = BestScore(best, ScoreTextMatch(mean, search));

        return best ?? 4;
    }

    /// <summary>Returns a quality score for how a text matches the search term, or null if no match.
    /// 0 = exact match, 1 = starts with, 2 = whole-word contains, 3 = substring contains.</summary>
    private static int? ScoreTextMatch(string text, string search)
    {
        if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(search))
        {
            return null;
        }
        if (text == search)
        {
            return 0;
        }
        if (text.StartsWith(search))
        {
            return 1;
        }
        // Checked before plain Contains, so the search "eat" scores 2 in "to eat food" but 3 in
        // "great".
        if (ContainsWholeWord(text, search))
        {
            return 2;
        }
        if (text.Contains(search))
        {
            return 3;
        }
        return null;
    }

    private static bool ContainsWholeWord(string text, string word)
    {
        // Escape makes characters such as '.' or '(' literal. The \b anchors need a word character
        // at the search's ends, so a search that starts or ends with punctuation is not scored as
        // a whole word.
        return Regex.IsMatch(text, @"\b" + Regex.Escape(word) + @"\b");
    }

    /// <summary>
    /// Null means no match, so a null on either side yields the other value, and two scores yield
    /// the smaller, better one.
    /// </summary>
    private static int? BestScore(int? a, int? b)
    {
        if (a == null) return b;
        if (b == null) return a;
        return Math.Min(a.Value, b.Value);
    }

    /// <summary>
    /// Words with no save data return MaxValue and sort as the latest deadline. Words not
    /// reviewable today return their deadline. Reviewable words are pushed far below ordinary
    /// deadlines but keep their order among themselves.
    /// </summary>
    private TimeSpan ExtractReviewDeadlineForSorting(DictionaryEntry entry)
    {
        var wordToPossiblyReview = _wordSavedData.Get(entry.Key);
        if (wordToPossiblyReview == null)
        {
            return TimeSpan.MaxValue;
        }

        if (!wordToPossiblyReview.IsElligibleToReviewToday)
        {
            return wordToPossiblyReview.ReviewDeadline;
        }

        // put the word we can review at the top of the list
        return (TimeSpan.MinValue / 2) + wordToPossiblyReview.ReviewDeadline;
    }

    /// <summary>
    /// The Add methods ignore duplicates, so each selection list holds unique values. Changes take
    /// effect on the next Apply.
    /// </summary>
    public void AddJlpt(string jlpt)
    {
        if (!JLPTLevels.Contains(jlpt))
        {
            JLPTLevels.Add(jlpt);
        }
    }

    public void RemoveJLPT(string jlpt)
    {
        // Removing a value that is not selected does nothing.
        JLPTLevels.Remove(jlpt);
    }

    public void AddMastery(int mastery)
    {
        if (!Masteries.Contains(mastery))
        {
            Masteries.Add(mastery);
        }
    }

    public void RemoveMastery(int mastery)
    {
        Masteries.Remove(mastery);
    }

    public void AddLearningStatus(LearningStatus learningStatus)
    {
        if (!LearningStatusList.Contains(learningStatus))
        {
            LearningStatusList.Add(learningStatus);
        }
    }

    /// <summary>
    /// Clearing every status turns the learning-status filter back into a pass-all.
    /// </summary>
    public void RemoveAllLearningStatus()
    {
        LearningStatusList.Clear();
    }

    public void RemoveLearningStatus(LearningStatus learningStatus)
    {
        LearningStatusList.Remove(learningStatus);
    }

    public void AddTag(WordTagData tag)
    {
        if (!Tags.Contains(tag))
        {
            Tags.Add(tag);
        }
    }

    public void RemoveTag(WordTagData tag)
    {
        Tags.Remove(tag);
    }

    /// <summary>
    /// For grammar entries only the [#keyword] tokens in the meaning are searched, so prose around
    /// them never matches. Other entries search the whole lowercased meaning.
    /// </summary>
    private static bool MeaningContainsSearch(DictionaryEntry entry, string search)
    {
        search = search.ToLower();
        string meaning = entry.GetMeaning(false, true, true).ToLower();

        if (entry.IsGrammar)
        {
            var matches = Regex.Matches(meaning, KeywordPattern);
            foreach (Match match in matches)
            {
                if (match.Value.ToLower().Contains(search))
                {
                    return true;
                }
            }
            return false;
        }

        return meaning.Contains(search);
    }

    private static bool ShortMeaningContainsSearch(DictionaryEntry entry, string search)
    {
        if (entry.ShortDefinition == null)
        {
            return false;
        }

        search = search.ToLower();
        // ShortDefinition is turned into text with ToString before comparing, so the match runs on
        // its string form.
        if (entry.ShortDefinition.ToString().ToLower().Contains(search))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The search is already lowercased by SetSearch, so only the tag text is lowered here.
    /// </summary>
    private static bool TagContainsSearch(DictionaryEntry entry, string search)
    {
        foreach (var tag in entry.Tags)
        {
            if (tag.Text.ToString().ToLower().Contains(search))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Each conjugated form uses the same matching as the base word, so searching an inflected form
    /// finds its dictionary entry. Entries without conjugation return false.
    /// </summary>
    private static bool ConjugatedFormsContainsSearch(DictionaryEntry entry, string search, string searchHiragana, string searchKatakana)
    {
        if (entry.HasConjugation())
        {
            foreach (var conjugatedForm in entry.ConjugableEntry.ConjugatedFormsDict)
            {
                if (JapaneseWordContainsSearch(conjugatedForm.Value, search, searchHiragana, searchKatakana))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The reading is tried against the raw search and both kana conversions, so a query whose
    /// hiragana or katakana form appears in the reading matches.
    /// </summary>
    private static bool JapaneseWordContainsSearch(JapaneseWord word, string search, string searchHiragana, string searchKatakana)
    {
        return word.Word.ToLower().Contains(search) || word.Reading.ToLower().Contains(search) || word.Reading.ToLower().Contains(searchHiragana) || word.Reading.ToLower().Contains(searchKatakana) || word.Romanji.Contains(search);
    }
}
