/*
 * Picks distractor words for test questions and pads sentences with extra parasite blocks. In
 * GetClosestRelatedWords, CandidateFilter drops entries that could also be correct,
 * GetWordPriorityWeight ranks the rest, and a random pick from the top of the ranking chooses the
 * result. The context overloads reuse it and conjugate the picks into the reference word's form.
 * AddParasiteBlocks uses it to choose extra words, which GetParasiteBlockFromEntry turns into
 * block text. Only constants are held, so calls share no state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Japanese;
using Tools;

public static class WordSimilarityFinderUtils
{
    /// <summary>
    /// Extra candidates kept beyond n before the random pick: n = 3 keeps the 6 best. The same n +
    /// 3 count sets the grammar threshold in CandidateFilter.
    /// </summary>
    private const int PoolSizeIncrementForMultipleQuestionRelatedWords = 3;

    /// <summary>
    /// Additive ranking weights used by GetWordPriorityWeight; a higher total ranks a candidate
    /// earlier.
    /// </summary>
    private const int LessonWeight = 50;
    private const int CategoryWeight = 100;
    private const int TagWeight = 100;
    private const int ReadingLengthWeight = 100;
    private const int SimilarKanjiWeight = 500;
    private const int WordLengthWeight = 100;

    /// <summary>
    /// Bonus when candidate and entry are both full katakana or both not, applied only when ranking
    /// by meaning.
    /// </summary>
    private const int KatakanaHiraganaWeight = 50 + 20;

    /// <summary>
    /// Returns up to n words, including entry when autoAddEntry is set. Example: n = 4 with
    /// autoAddEntry becomes 3, the 6 best-ranked candidates are kept, 3 are drawn at random, and
    /// entry is added for 4 words, then shuffled. With too few candidates, the list is shorter.
    /// </summary>
    public static List<DictionaryEntry> GetClosestRelatedWords(DictionaryEntry entry, DictionaryEntry[] unlockedEntries, int n, bool basedOnReading,
        bool basedOnMeaning, Dictionary<char, KanjiEntry> unlockedKanji, bool shuffle = true, bool autoAddEntry = true, HashSet<string> keysToExclude = null,
        bool excludeReadingHomonyms = false, HashSet<string> wordsToExclude = null, ConjugationFormData conjugationForm = null)
    {
        if (autoAddEntry)
        {
            // Reserves entry's slot; CandidateFilter sees this reduced n and always rejects
            // entry's own key, so adding entry later cannot duplicate it.
            n -= 1;
        }

        // filter non compatible entries, sort by a weight that measure closeness, take the n+3 best ones
        List<DictionaryEntry> candidates = unlockedEntries
            .Where(c => CandidateFilter(entry, c, excludeReadingHomonyms, n, unlockedEntries, keysToExclude, wordsToExclude, conjugationForm))
            .OrderByDescending(c => GetWordPriorityWeight(entry, c, basedOnReading, basedOnMeaning, unlockedKanji))
            .Take(n + PoolSizeIncrementForMultipleQuestionRelatedWords)
            .ToList();

        // CandidateFilter only removed candidates sharing entry's reading; this also keeps one
        // candidate per reading among the candidates themselves.
        if (excludeReadingHomonyms)
        {
            // exclude homonyms from candidates
            candidates = candidates.DistinctBy(e => e.Reading).ToList();
        }

        // pick n random words in these candidates
        if (candidates.Count() > n)
        {
            // Only reached when the pool exceeds n; otherwise the whole pool is kept.
            candidates = candidates.PickNRandomElements(n);
        }

        // add word to test and shuffle
        if (autoAddEntry)
        {
            // Added after the random pick, so the tested word is always among the choices.
            candidates.Add(entry);
        }

        if (shuffle)
        {
            candidates.Shuffle();
        }

        return candidates;
    }

    /// <summary>
    /// Rejects any candidate with entry's key, an equivalent word, or the same written word. It
    /// also rejects a reading homonym when asked, an incompatible or same-sounding conjugation,
    /// grammar when enough other words exist, excluded keys or words, synonyms, and listed
    /// very-similar words.
    /// </summary>
    private static bool CandidateFilter(DictionaryEntry topic, DictionaryEntry candidate, bool excludeReadingHomonyms, int n, DictionaryEntry[] unlockedEntries,
        HashSet<string> keysToExclude, HashSet<string> wordsToExclude, ConjugationFormData conjugationForm)
    {
        if (topic.Key == candidate.Key)
        {
            return false;
        }

        if (topic.AreEquivalent(candidate))
        {
            return false;
        }

        if (excludeReadingHomonyms && topic.Reading == candidate.Reading)
        {
            return false;
        }

        if (topic.Word.Word == candidate.Word.Word)
        {
            return false;
        }

        // A conjugable topic rejects conjugable candidates of another type; candidates without
        // conjugation pass this check.
        if (topic.HasConjugation())
        {
            if (candidate.HasConjugation() && candidate.ConjugableEntry.Type != topic.ConjugableEntry.Type)
            {
                return false;
            }

            // Compares readings after conjugating both words in the question's form, since two
            // words may only sound alike once conjugated.
            if (excludeReadingHomonyms && conjugationForm != null && candidate.HasConjugation())
            {
                // get the conjugated version of the 2 verbs
                ConjugatedEntry topicConjugated = topic.ConjugableEntry.GetConjugatedWord(conjugationForm);
                ConjugatedEntry candidateConjugated = candidate.ConjugableEntry.GetConjugatedWord(conjugationForm);
                if (topicConjugated.Reading == candidateConjugated.Reading)
                {
                    return false;
                }
            }
        }

        // Example: with n = 3, the topic needs at least 6 other non-grammar unlocked entries
        // before grammar candidates are rejected; below that, grammar candidates stay eligible.
        if (!topic.IsGrammar && unlockedEntries.Count(c => !c.IsGrammar && c != topic) >= n + PoolSizeIncrementForMultipleQuestionRelatedWords
                            && candidate.IsGrammar)
        {
            // Don't move the topic from its usual POV by adding grammar words to it, except when we need to display a lot of similar words
            return false;
        }

        if (keysToExclude != null && keysToExclude.Contains(candidate.Key))
        {
            return false;
        }

        if (wordsToExclude != null && wordsToExclude.Contains(candidate.Word.Word))
        {
            return false;
        }

        if (!topic.SynonymKeys.IsNullOrEmpty() && topic.SynonymKeys.Contains(candidate.Key))
        {
            return false;
        }

        HashSet<string> verySimilarWords = JapaneseConstants.GetVerySimilarWords(topic.Word.Word);
        if (verySimilarWords != null && verySimilarWords.Contains(candidate.Word.Word))
        {
            // These words are also quite similar, we don't want our reference simple word to have eventually 2 correct answers
            return false;
        }

        return true;
    }

    public static IJapaneseWordWithMeaning[] GetClosestRelatedJapaneseWordsFromContext(DictionaryEntry entry, ExempleSentence context, DictionaryEntry[] unlockedEntries,
        int n, bool basedOnReading, bool basedOnMeaning, Dictionary<char, KanjiEntry> unlockedKanji, JapaneseWordsDictionaries dictionaries, bool excludeReadingHomonyms = false)
    {
        return GetClosestRelatedJapaneseWordsFromContext(entry, context.Sentence, unlockedEntries, n, basedOnReading, basedOnMeaning, unlockedKanji, dictionaries, excludeReadingHomonyms);
    }

    /// <summary>
    /// Conjugable choices, entry included, are put in the form entry takes in context when it is
    /// conjugated there; other choices stay dictionary entries.
    /// </summary>
    public static IJapaneseWordWithMeaning[] GetClosestRelatedJapaneseWordsFromContext(DictionaryEntry entry, JapaneseSentence context, DictionaryEntry[] unlockedEntries, int n,
        bool basedOnReading,
        bool basedOnMeaning, Dictionary<char, KanjiEntry> unlockedKanji, JapaneseWordsDictionaries dictionaries, bool excludeReadingHomonyms = false)
    {
        IJapaneseWordWithMeaning refWord = context.ExtractWordFromSentence(entry, dictionaries);

        // If there was a conjugation, the choices are conjugated in the same form
        ConjugationFormData conjugationForm = null;
        bool refIsConjugated = false;
        // The form also reaches CandidateFilter, which rejects same-reading conjugations when
        // excludeReadingHomonyms is set.
        if (refWord is ConjugatedEntry conjugatedEntry)
        {
            conjugationForm = conjugatedEntry.Form;
            refIsConjugated = true;
        }

        // Called shuffled and with entry added, so the returned array already holds the correct
        // answer at a random position.
        List<DictionaryEntry> basicWordChoices = GetClosestRelatedWords(entry, unlockedEntries, n, basedOnReading, basedOnMeaning,
            unlockedKanji, true, true, null, excludeReadingHomonyms, null, conjugationForm);

        if (refIsConjugated)
        {
            var ret = new List<IJapaneseWordWithMeaning>();
            foreach (DictionaryEntry e in basicWordChoices)
            {
                IJapaneseWordWithMeaning wordChoice;
                if (e.HasConjugation())
                {
                    wordChoice = e.ConjugableEntry.GetConjugatedWord(conjugationForm);
                }
                else
                {
                    wordChoice = e;
                }

                ret.Add(wordChoice);
            }

            return ret.ToArray();
        }

        return basicWordChoices.ToArray();
    }

    /// <summary>
    /// Scores closeness. It returns -1 for entry itself, or for a katakana mismatch when
    /// basedOnReading, which ranks those last without removing them. Example: same category, both
    /// flags, matching katakana status, equal reading and word lengths, and two shared tags give
    /// 100 + 100 + 70 + 200 + 100 = 570.
    /// </summary>
    private static int GetWordPriorityWeight(DictionaryEntry entry, DictionaryEntry candidate, bool basedOnReading, bool basedOnMeaning,
        Dictionary<char, KanjiEntry> unlockedKanji)
    {
        if (entry == candidate)
        {
            return -1;
        }

        int candidateWeight = 0;

        // first level of priority : same lesson, or same category
        if (entry.Group == candidate.Group && entry.Prefecture == candidate.Prefecture)
        {
            // The lesson bonus needs both Group and Prefecture to match.
            candidateWeight += LessonWeight;
        }

        if (entry.Category == candidate.Category)
        {
            candidateWeight += CategoryWeight;
        }

        // An early -1 in this branch discards the lesson and category points already added.
        if (basedOnReading)
        {
            // We're going to reorder the candidates based on some priority weights if they fit the given parameters.
            // if there's a katakana word
            if (entry.Word.Word.IsFullKatakana() != candidate.Word.Word.IsFullKatakana())
            {
                // relevancy criterion : only compare katakana with katana, and hiragana with hiragana.
                return -1;
            }

            // second level of priority: equal length
            if (entry.Word.Reading.Length == candidate.Word.Reading.Length)
            {
                candidateWeight += WordLengthWeight;
            }
        }

        if (basedOnMeaning)
        {
            // second level of priority: Katakana and hiragana first.
            if (entry.Word.Word.IsFullKatakana() == candidate.Word.Word.IsFullKatakana())
            {
                candidateWeight += KatakanaHiraganaWeight;
            }

            // second level of priority: same tag
            foreach (var tag in entry.Tags)
            {
                if (candidate.Tags.Contains(tag))
                {
                    candidateWeight += TagWeight;
                }
            }

            // second level of priority: same word length
            if (entry.Word.Word.Length == candidate.Word.Word.Length)
            {
                candidateWeight += WordLengthWeight;
            }
        }

        // then priority if kanjis are similar (or equal)
        // unlockedKanjis != ALL kanjis, is unlocked only.
        if (entry.Word.IsSingleKanjiWord && candidate.Word.IsSingleKanjiWord)
        {
            // heavy priority : confusing kanji.
            char entrySingleKanji = entry.Word.Word[0];
            char candidateSingleKanji = candidate.Word.Word[0];
            // Only entry's kanji is looked up in unlockedKanji; the candidate's kanji just has to
            // appear in its SimilarKanjis.
            if (unlockedKanji.TryGetValue(entrySingleKanji, out KanjiEntry kanjiEntry) && kanjiEntry.SimilarKanjis.Contains(candidateSingleKanji))
            {
                candidateWeight += SimilarKanjiWeight;
            }
        }

        return candidateWeight;
    }

    /// <summary>
    /// Keeps particles other than the tested word and its very-similar words; a null similar-word
    /// list excludes nothing extra.
    /// </summary>
    public static DictionaryEntry[] GetCandidatesForParticleQuestion(DictionaryEntry testedEntry, DictionaryEntry[] candidates)
    {
        HashSet<string> similarWords = JapaneseConstants.GetVerySimilarWords(testedEntry.Word.Word);
        return candidates.Where(c => c.IsParticle() && c.Word.Word != testedEntry.Word.Word &&
                                     (similarWords == null || !similarWords.Contains(c.Word.Word))).ToArray();
    }

    /// <summary>
    /// Appends up to n distractor blocks, close to one random word of the sentence, to the sentence
    /// text and returns a new JapaneseSentence; with n = 0 the input sentence itself is returned.
    /// </summary>
    public static JapaneseSentence AddParasiteBlocks(this JapaneseSentence sentence, int n, DictionaryEntry[] unlockedEntries, Dictionary<char, KanjiEntry> unlockedKanji,
        JapaneseWordsDictionaries dictionaries)
    {
        if (n == 0)
        {
            return sentence;
        }

        // Exclude other words
        var keysToNotIncludeInParasite = new HashSet<string>();
        // The sentence's keys with their synonyms and equivalents, and their very-similar words,
        // become keysToExclude and wordsToExclude for the distractor search.
        var verySimilarWordsExclusion = new HashSet<string>();
        foreach (JapaneseSentenceBlock bloc in sentence.GetBlocks())
        {
            string[] dictKeys = bloc.ExtractDictionaryEntryKeys();
            if (!dictKeys.IsNullOrEmpty())
            {
                foreach (string key in dictKeys)
                {
                    DictionaryEntry entry = dictionaries.GetDictionaryEntry(key);
                    keysToNotIncludeInParasite.Add(entry.Key);

                    if (!entry.SynonymKeys.IsNullOrEmpty())
                    {
                        foreach (var synonym in entry.SynonymKeys)
                        {
                            keysToNotIncludeInParasite.Add(synonym);
                        }
                    }

                    if (entry.HasEquivalent)
                    {
                        keysToNotIncludeInParasite.Add(entry.EquivalentWordKey);
                    }

                    // Not that relevant unless the word appear in many similar contexts.
                    HashSet<string> verySimilarWords = JapaneseConstants.GetVerySimilarWords(entry.Word.Word);
                    if (verySimilarWords != null)
                    {
                        foreach (var similarWord in verySimilarWords)
                        {
                            verySimilarWordsExclusion.Add(similarWord);
                        }
                    }
                }
            }
        }

        string parasiteEntryKey = sentence.ExtractDictionaryEntryKeys(false).PickOneRandomElement();
        DictionaryEntry entryObjectiveToForget = dictionaries.GetDictionaryEntry(parasiteEntryKey);

        // Ranked by reading and meaning, unshuffled, without the reference word and without
        // homonym exclusion, so up to n entries come back.
        List<DictionaryEntry> parasiteChoices = GetClosestRelatedWords(entryObjectiveToForget, unlockedEntries, n, true, true,
            unlockedKanji, false, false, keysToNotIncludeInParasite, false,
            verySimilarWordsExclusion);

        var newSentence = new StringBuilder(sentence.OriginalString);
        IJapaneseWordWithMeaning refWord = sentence.ExtractWordFromSentence(entryObjectiveToForget, dictionaries);
        foreach (DictionaryEntry parasite in parasiteChoices)
        {
            // Skipping multi-element entries means fewer than n blocks may be appended.
            if (parasite.IsMultiElement)
            {
                continue;
            }

            string parasiteBlock = GetParasiteBlockFromEntry(parasite, refWord, dictionaries);
            newSentence.Append(parasiteBlock);
        }

        return new JapaneseSentence(newSentence.ToString());
    }

    /// <summary>
    /// Uses the reference word's conjugated form when the reference is conjugated, the parasite
    /// supports that form and is not already conjugated, and the conjugated entry exists; otherwise
    /// it builds the plain dictionary-word block.
    /// </summary>
    private static string GetParasiteBlockFromEntry(DictionaryEntry entry, IJapaneseWordWithMeaning referenceWord, JapaneseWordsDictionaries dictionaries)
    {
        if (referenceWord is ConjugatedEntry refConj && entry.HasConjugationForm(refConj.Form) && !entry.IsAlreadyConjugated)
        {
            // Check if the parasite can have the same ConjugationForm as the ref
            char conjugationTag = entry.ConjugableEntry.DictionaryTag;
            string conjugatedEntryKey = ConjugatedEntry.GenerateEntryKey(entry.ConjugationKey, refConj.Form);
            // A null lookup falls through to the plain block.
            IJapaneseWordWithMeaning conjugatedEntry = dictionaries.Get(conjugatedEntryKey, conjugationTag);
            if (conjugatedEntry != null)
            {
                return JapaneseSentenceUtils.GenerateParasiteBlock(conjugatedEntry.Word, conjugatedEntry.Key, conjugationTag, entry.Key);
            }
        }

        return JapaneseSentenceUtils.GenerateParasiteBlock(entry.Word.Word, entry.Key, 'w', "");
    }
}
