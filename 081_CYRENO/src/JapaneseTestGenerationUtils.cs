/*
 * Builds arrays of test questions for Japanese dictionary entries. GenerateUniqueEntryQuestions
 * and GenerateOneQuestionPerEntries first match example sentences to entries, then pass each
 * pairing to GenerateQuestionFromEntry. That method gathers the eligible question types from the
 * grammar or vocabulary rules, keeps those the config allows and the hearing setting permits, and
 * builds one question of a random remaining type. GenerateConjugationOnlyTest is a separate path
 * that pairs origin and destination conjugation forms through GetConjugationForms and
 * GetOtherForm. Shuffle, PickOneRandomElement and Utils.RandomTirage make results vary between
 * calls, and every public generator shuffles its list before returning it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FeatureUnlock;
using Japanese;
using Tools;
using UnityEngine;

public static class JapaneseTestGenerationUtils
{
    /// <summary>
    /// Returns null for a null or empty candidate array, otherwise at most nQuestions conjugation
    /// questions. When both forced form arrays survive the check, each shuffled entry yields at
    /// most one question. Otherwise entries are revisited in repeated passes, so one entry can
    /// appear again with a different form pair.
    /// </summary>
    public static TestQuestion[] GenerateConjugationOnlyTest(DictionaryEntry[] candidates, int nQuestions, UnlockableConjugationForm[] originForms, UnlockableConjugationForm[] destinationForms, HashSet<UnlockableConjugationForm> unlockedConjugation)
    {
        if (candidates.IsNullOrEmpty())
        {
            return null;
        }

        (originForms, destinationForms) = IntegrityCheckForOriginAndDestinationForms(originForms, destinationForms);

        List<TestQuestion> questions = new List<TestQuestion>();
        // Only entries with a conjugation can supply forms, so the others are dropped before the
        // shuffle decides which entries come first.
        DictionaryEntry[] validCandidates = candidates.Where(c => c.HasConjugation()).ToArray();
        validCandidates.Shuffle();

        int generatedQuestionCount = 0;
        if (originForms != null && destinationForms != null)
        {
            foreach (DictionaryEntry entry in validCandidates)
            {
                if (generatedQuestionCount >= nQuestions) break;

                (UnlockableConjugationForm origin, UnlockableConjugationForm destination) = GetConjugationForms(entry, unlockedConjugation, originForms, destinationForms);
                // Entries for which no origin/destination pair could be found are skipped and do
                // not count toward nQuestions.
                if (origin == null || destination == null) { continue; }
                questions.Add(new ConjugationOpenQuestion(entry, origin, destination));
                generatedQuestionCount++;
            }
        }
        else
        {
            // Holds entry/origin/destination triples already used, so a repeated random draw does
            // not add an identical question twice.
            HashSet<(DictionaryEntry,UnlockableConjugationForm,UnlockableConjugationForm)> alreadyGeneratedCombinaison = new HashSet<(DictionaryEntry, UnlockableConjugationForm, UnlockableConjugationForm)>();
            int attempts = 0;
            // attempts caps the work at 2 × nQuestions draws, duplicates included. With nQuestions
            // 5, at most 10 draws are made, so fewer than 5 questions can come back.
            while (generatedQuestionCount < nQuestions && (attempts < 2 * nQuestions))
            {
                bool foundAnyForms = false;
                foreach (DictionaryEntry entry in validCandidates)
                {
                    (UnlockableConjugationForm origin, UnlockableConjugationForm destination) = GetConjugationForms(entry, unlockedConjugation, originForms, destinationForms);
                    if (origin == null || destination == null) { continue; }
                    foundAnyForms = true;

                    if (!alreadyGeneratedCombinaison.Contains((entry, origin, destination)))
                    {
                        ConjugationOpenQuestion q = new ConjugationOpenQuestion(entry, origin, destination);
                        alreadyGeneratedCombinaison.Add((entry, origin, destination));
                        questions.Add(q);
                        generatedQuestionCount++;
                    }

                    // Duplicate draws are counted as well; this is what lets the cap end passes
                    // that keep producing repeats.
                    attempts++;
                    if (generatedQuestionCount >= nQuestions || attempts >= 2 * nQuestions) break;
                }
                // Ends the outer loop after a pass in which no entry gave a pair. This also covers
                // an empty validCandidates, where attempts would never grow and the while loop
                // would not end on its own.
                if (!foundAnyForms) break;
            }
        }
        // Shuffled so the output order does not follow the entry order produced by the loops.
        questions.Shuffle();
        return questions.ToArray();
    }

    /// <summary>
    /// Returns both arrays unchanged when either is null or empty. When a single destination is
    /// forced, that form is filtered out of the origins so the origin picked later cannot be the
    /// destination itself.
    /// </summary>
    private static (UnlockableConjugationForm[] origins, UnlockableConjugationForm[] destinations) IntegrityCheckForOriginAndDestinationForms(UnlockableConjugationForm[] origins, UnlockableConjugationForm[] destinations)
    {
        if(origins.IsNullOrEmpty() || destinations.IsNullOrEmpty()) { return (origins, destinations); }
        if(destinations.Length == 1 && origins.Any(f => destinations[0]))
        {
            origins = origins.Where(f => f != destinations[0]).ToArray();
        }

        return (origins, destinations);
    }


    /// <summary>
    /// Each question uses a different example sentence containing the entry until they run out;
    /// only then, if duplicates are allowed, it falls back to reusing a random sentence that
    /// contains the entry.
    /// </summary>
    public static TestQuestion[] GenerateUniqueEntryQuestions(IJapaneseTestConfig config, DictionaryEntry entry, int nQuestions, bool allowExempleSentencesDupplicates,
                                                            DictionaryEntry[] all,
                                                            Dictionary<char, KanjiEntry> kanjiPool,
                                                            ExempleSentence[] exempleSentences,
                                                            HashSet<char> kanaPool,
                                                            JapaneseWordsDictionaries dictionaries,
                                                            HashSet<UnlockableConjugationForm> conjugationForms)
    {
        List<TestQuestion> questions = new List<TestQuestion>();
        // Keeps only sentences whose AllDictionaryEntryKeys contain the entry key, shuffled once
        // and then consumed from the front so each is used at most once.
        List<ExempleSentence> allAppropriateExempleSentence = exempleSentences.Where(s => s.AllDictionaryEntryKeys.Contains(entry.Key)).ToList();
        allAppropriateExempleSentence.Shuffle();
        for (int i = 0; i < nQuestions; i++)
        {
            // With no unused sentence left and duplicates disallowed the loop stops early. For
            // example, 2 matching sentences and nQuestions 5 give at most 2 questions.
            if (allAppropriateExempleSentence.Count == 0 && !allowExempleSentencesDupplicates) break;

            ExempleSentence chosenExempleSentence = null;
            if (allAppropriateExempleSentence.Count != 0)
            {
                chosenExempleSentence = allAppropriateExempleSentence[0];
                allAppropriateExempleSentence.RemoveAt(0);
            }
            else
            {
                // Duplicated question.
                chosenExempleSentence = exempleSentences.Where(s => s.AllDictionaryEntryKeys.Contains(entry.Key)).PickOneRandomElement();
            }

            // A null question is dropped, so the result can hold fewer than nQuestions items.
            TestQuestion q = GenerateQuestionFromEntry(config, entry, all, kanjiPool, chosenExempleSentence, kanaPool, dictionaries, conjugationForms);
            if (q != null)
            {
                questions.Add(q);
            }
        }
        questions.Shuffle();
        return questions.ToArray();
    }

    /// <summary>
    /// Builds at most one question per tested entry. Entries are visited in ascending order of how
    /// many sentences mention them, and they draw from one shared pool. Each chosen sentence leaves
    /// the pool, so scarce entries claim their sentences before common ones can take them.
    /// </summary>
    public static TestQuestion[] GenerateOneQuestionPerEntries(IJapaneseTestConfig config,
                                                            DictionaryEntry[] testedEntries,
                                                            DictionaryEntry[] all,
                                                            Dictionary<char, KanjiEntry> kanjiPool,
                                                            ExempleSentence[] exempleSentences,
                                                            HashSet<char> kanaPool,
                                                            JapaneseWordsDictionaries dictionaries,
                                                            HashSet<UnlockableConjugationForm> conjugationForms)
    {
        List<TestQuestion> questions = new List<TestQuestion>();

        // ToDictionary throws if testedEntries contains the same entry twice. The counts are taken
        // against the full sentence list, not the pool.
        var entryToValidSentenceCount = testedEntries.ToDictionary(
                                                    e => e,
                                                    e => exempleSentences.Count(s => s.AllDictionaryEntryKeys.Contains(e.Key)))
                                                    .OrderBy(e => e.Value);

        // Prioritize entries with few valid example sentences
        List<ExempleSentence> remainingSentences = new List<ExempleSentence>(exempleSentences);
        foreach (KeyValuePair<DictionaryEntry, int> p in entryToValidSentenceCount)
        {
            DictionaryEntry entry = p.Key;
            // true for entries with 3 or fewer matching sentences: a count of 3 passes true and a
            // count of 4 passes false.
            bool allowParasiteTrinityWordCase = p.Value <= 3;

            // Draws from the shrinking pool, so sentences taken by earlier entries are not offered
            // here.
            ExempleSentence chosenExempleSentence = remainingSentences.PickOneExempleSentence(entry, allowParasiteTrinityWordCase);
            if (chosenExempleSentence == null)
            {
                // Duplicated question.
                if (!DictionaryEntryKeys.HasNoMainExempleSentence(entry.Key))
                {
                    // The pool had nothing, so a sentence is reused from the full list, which
                    // makes this a duplicate. If even that fails the entry gets no question. An
                    // entry whose key has no main example sentence skips this and continues with a
                    // null sentence.
                    chosenExempleSentence = exempleSentences.PickOneExempleSentence(entry, false);
                    if(chosenExempleSentence == null) { continue; }
                }
            }
            
            if (chosenExempleSentence != null)
            {
                // Removing the sentence keeps later entries from taking it; a reused sentence is
                // usually already gone, so nothing changes.
                remainingSentences.Remove(chosenExempleSentence);
            }
           
            // A null sentence leads GetVocabularyQuestionTypes toward the WithoutExempleSentence
            // types.
            TestQuestion q = GenerateQuestionFromEntry(config, entry, all, kanjiPool, chosenExempleSentence, kanaPool, dictionaries, conjugationForms);
            if (q != null)
            {
                questions.Add(q);
            }
        }
        questions.Shuffle();
        return questions.ToArray();
    }

    /// <summary>
    /// Picks one random type from the eligible types that config.AllowedQuestions also lists,
    /// dropping listening-based types when hearing-impaired mode is on, and returns the matching
    /// question built from the entry, sentence and pools.
    /// </summary>
    private static TestQuestion GenerateQuestionFromEntry(IJapaneseTestConfig config,
                                                            DictionaryEntry testedEntry,
                                                            DictionaryEntry[] all,
                                                            Dictionary<char, KanjiEntry> kanjiPool,
                                                            ExempleSentence exempleSentence,
                                                            HashSet<char> kanaPool,
                                                            JapaneseWordsDictionaries dictionaries,
                                                            HashSet<UnlockableConjugationForm> conjugationForms)
    {
        List<TestQuestionType> elligibleTypes = GetQuestionsTypes(testedEntry, exempleSentence, all, kanaPool, kanjiPool, conjugationForms);

        // When HearingImpairedMode is on, every type for which IsListeningBasedQuestion is true is
        // removed from the draw.
        bool allowListeningQuestions = !AccessibilityOptions.Instance.HearingImpairedMode.Value;
        TestQuestionType chosenType = elligibleTypes
                                    .Intersect(config.AllowedQuestions)
                                    .Where(type => allowListeningQuestions || !type.IsListeningBasedQuestion())
                                    .PickOneRandomElement();

        switch (chosenType)
        {
            case TestQuestionType.PutSentenceInCorrectOrderFromAudio:
                {
                    return new PutSentenceInCorrectOrderFromAudioQuestion(testedEntry, exempleSentence, config.MaxParasiteBlockInSentence, all, kanjiPool, dictionaries);
                }
            case TestQuestionType.PutSentenceInCorrectOrder:
                {
                    return new PutSentenceInCorrectOrderQuestion(testedEntry, exempleSentence, config.MaxParasiteBlockInSentence, all, kanjiPool, dictionaries);
                }
            case TestQuestionType.WordReadingFromMeaningOpen:
                {
                    return new WordReadingFromMeaningOpenQuestion(testedEntry, exempleSentence, dictionaries);
                }
            case TestQuestionType.WordFromMeaningMultiple:
                {
                    return new WordFromMeaningMultipleChoiceQuestion(4, testedEntry, exempleSentence, all, kanjiPool, dictionaries);
                }
            case TestQuestionType.WordReadingFromAudioOpen:
                {
                    return new WordReadingFromAudioOpenQuestion(testedEntry, exempleSentence, dictionaries);
                }
            case TestQuestionType.WordReadingOpen:
                {
                    return new WordReadingOpenQuestion(testedEntry, exempleSentence, dictionaries);
                }
            case TestQuestionType.WordReadingMultiple:
                {
                    return new WordReadingMultipleChoiceQuestion(4, testedEntry, exempleSentence, kanaPool, dictionaries);
                }
            case TestQuestionType.KanjiFromReadingMultiple:
                {
                    return new KanjiFromReadingMultipleChoiceQuestion(4, testedEntry, exempleSentence, kanjiPool, dictionaries);
                }
            case TestQuestionType.WordFromImageMultiple:
                {
                    return new WordFromImageMultipleChoiceQuestion(4, testedEntry, all, kanjiPool);
                }
            case TestQuestionType.WordReadingAmongWordsMultiple:
                {
                    return new WordReadingAmongOtherWordsMultipleChoiceQuestion(4, testedEntry, exempleSentence, all, kanjiPool, dictionaries);
                }
            case TestQuestionType.ParticleInSentenceMultiple:
                {
                    return new ParticleInSentenceMultipleChoiceQuestion(4, testedEntry, all, exempleSentence, dictionaries);
                }
            case TestQuestionType.MissingWordReadingFromContextMultiple:
                {
                    return new MissingWordReadingFromContextMultipleChoiceQuestion(4, testedEntry, exempleSentence, all, kanjiPool, dictionaries);
                }
            case TestQuestionType.KatakanaFromReadingMultiple:
                {
                    return new KatakanaFromReadingMultipleChoiceQuestion(4, testedEntry, exempleSentence, kanaPool, dictionaries);
                }
            case TestQuestionType.ConjugateOpen:
                {
                    (UnlockableConjugationForm origin, UnlockableConjugationForm destination) = GetConjugationForms(testedEntry, conjugationForms);
                    // Unlike the conjugation-only test, no forced origin or destination is used:
                    // both forms come from the unlocked conjugationForms set.
                    return new ConjugationOpenQuestion(testedEntry, origin, destination);
                }
            case TestQuestionType.WordReadingFromMeaningOpenWithoutExempleSentence:
                {
                    // The WithoutExempleSentence variants get no sentence argument, which is why
                    // they are offered when the sentence is null.
                    return new WordReadingFromMeaningWithoutExempleOpenQuestion(testedEntry);
                }
            case TestQuestionType.WordFromMeaningMultipleWithoutExempleSentence:
                {
                    return new WordFromMeaningWithoutExempleMultipleChoiceQuestion(4, testedEntry, all, kanjiPool, dictionaries);
                }
            case TestQuestionType.WordReadingOpenWithoutExempleSentence:
                {
                    return new WordReadingWithoutExempleOpenQuestion(testedEntry);
                }
            case TestQuestionType.WordReadingMultipleWithoutExempleSentence:
                {
                    return new WordReadingWithoutExempleMultipleChoiceQuestion(4, testedEntry, kanaPool);
                }
            // Any type not matched above, including the value PickOneRandomElement returns for an
            // empty selection, becomes a sentence-ordering question.
            default:
                {
                    return new PutSentenceInCorrectOrderQuestion(testedEntry, exempleSentence, config.MaxParasiteBlockInSentence, all, kanjiPool, dictionaries);
                }
        }
    }

    /// <summary>
    /// Forced arrays are used first: a random forced origin valid for the entry's type and forms,
    /// then a destination drawn from the forced destinations through GetOtherForm. If both are set
    /// they are returned. Otherwise the missing side or sides come from conjugationForms filtered
    /// the same way, and either result can still be null.
    /// </summary>
    private static (UnlockableConjugationForm first, UnlockableConjugationForm second) GetConjugationForms(DictionaryEntry entry, HashSet<UnlockableConjugationForm> conjugationForms, UnlockableConjugationForm[] forcedOrigins = null, UnlockableConjugationForm[] forcedDestinations = null)
    {
        UnlockableConjugationForm firstForm = null;
        UnlockableConjugationForm secondForm = null;
        if (!forcedOrigins.IsNullOrEmpty())
        {
            firstForm = forcedOrigins.Where(f => f.ConjugableType == entry.ConjugableEntry.Type && entry.ConjugableEntry.HasForm(f.Form)).PickOneRandomElement();
        }

        if (!forcedDestinations.IsNullOrEmpty())
        {
            // ToArray makes a copy, so the shuffle does not reorder the caller's forced array.
            UnlockableConjugationForm[] availableForm = forcedDestinations.ToArray();
            availableForm.Shuffle();
            // If no forced origin matched, firstForm is null here and GetOtherForm returns any
            // available destination at random.
            secondForm = GetOtherForm(firstForm, availableForm, entry);
        }

        if (firstForm != null && secondForm != null)
        {
            return (firstForm, secondForm);
        }


        // Candidates must share the entry's conjugable type and be a form the entry actually has.
        UnlockableConjugationForm[] availableConjugationForms = conjugationForms.Where(f => f.ConjugableType == entry.ConjugableEntry.Type && entry.ConjugableEntry.HasForm(f.Form)).ToArray();
        availableConjugationForms.Shuffle();

        if (firstForm == null && secondForm == null)
        {
            // After the shuffle, the first element is a random origin; the destination is then
            // chosen so it differs from it.
            firstForm = availableConjugationForms[0];
            secondForm = GetOtherForm(firstForm, availableConjugationForms, entry);
        }
        else if (firstForm != null && secondForm == null)
        {
            secondForm = GetOtherForm(firstForm, availableConjugationForms, entry);
        }
        else if (firstForm == null && secondForm != null)
        {
            // Only a destination was found, so the origin is derived from it by the same rule run
            // in reverse.
            firstForm = GetOtherForm(secondForm, availableConjugationForms, entry);
        }
       

        return (firstForm, secondForm);
    }

    /// <summary>
    /// Walks the forms in array order and returns the first one that differs from firstForm and
    /// conjugates the entry to a different string. If forms A and B both produce the same word, B
    /// is skipped for a third form C. Order comes from the array, so callers shuffle it first to
    /// get a random choice.
    /// </summary>
    private static UnlockableConjugationForm GetOtherForm(UnlockableConjugationForm firstForm, UnlockableConjugationForm[] forms, DictionaryEntry entry)
    {
        ConjugableEntry conjugableEntry = entry.ConjugableEntry;
        IEnumerable<UnlockableConjugationForm> formsAvailable = forms.Where(f => conjugableEntry.HasForm(f.Form));
        if(firstForm == null)
        {
            return formsAvailable.PickOneRandomElement();
        }
        
        // Comparison is on the conjugated Word string, so distinct forms that spell the same word
        // count as the same answer.
        string firstFormConjugation = conjugableEntry.GetConjugatedWord(firstForm.Form).Word;
        foreach(UnlockableConjugationForm alternative in formsAvailable)
        {
            if (firstForm == alternative) continue;
            if (!conjugableEntry.HasForm(alternative.Form)) continue; //Should not happen
            if (conjugableEntry.GetConjugatedWord(alternative.Form).Word == firstFormConjugation) continue;

            return alternative;
        }

        // Fallback when every other form spells the same word: any form other than firstForm, or
        // null when firstForm is the only one available.
        return formsAvailable.FirstOrDefault(f => f != firstForm);
    }

    /// <summary>
    /// Grammar entries use their own rule set, which ignores the sentence, kana, kanji and
    /// conjugation inputs.
    /// </summary>
    private static List<TestQuestionType> GetQuestionsTypes(DictionaryEntry testedEntry, ExempleSentence exempleSentence, DictionaryEntry[] candidates, HashSet<char> unlockedKana, Dictionary<char, KanjiEntry> kanjiPool, HashSet<UnlockableConjugationForm> conjugationForms)
    {
        if (testedEntry.IsGrammar)
        {
            return GetGrammarQuestionTypes(testedEntry, candidates);
        }
        else
        {
            return GetVocabularyQuestionTypes(testedEntry, exempleSentence, candidates, unlockedKana, kanjiPool, conjugationForms);
        }
    }

    /// <summary>
    /// Each rule adds types independently. Sentence-based types have WithoutExempleSentence
    /// counterparts that are chosen when the sentence is null.
    /// </summary>
    private static List<TestQuestionType> GetVocabularyQuestionTypes(DictionaryEntry testedEntry, ExempleSentence exempleSentence, DictionaryEntry[] all, HashSet<char> unlockedKana, Dictionary<char, KanjiEntry> kanjiPool, HashSet<UnlockableConjugationForm> conjugationForms)
    {
        List<TestQuestionType> elligibleTests = new List<TestQuestionType>();

        // Meaning- and context-based multiple-choice types require all to hold at least four
        // entries.
        bool hasEnoughEntries = !all.IsNullOrEmpty() && all.Length >= 4;
        if (IsElligibleForWordReadingExercice(exempleSentence))
        {
            elligibleTests.Add(TestQuestionType.WordReadingFromMeaningOpen);
            elligibleTests.Add(TestQuestionType.WordReadingFromAudioOpen);
        }
        else
        {
            elligibleTests.Add(TestQuestionType.WordReadingFromMeaningOpenWithoutExempleSentence);
        }

        // Needs more than one moveable block. Each ordering type is added on its own 30% draw, so
        // a sentence can offer both, one or neither.
        if (exempleSentence != null && exempleSentence.Sentence.MoveableBlockCount > 1)
        {
            if (Utils.RandomTirage(0.3f)) elligibleTests.Add(TestQuestionType.PutSentenceInCorrectOrderFromAudio);
            if (Utils.RandomTirage(0.3f)) elligibleTests.Add(TestQuestionType.PutSentenceInCorrectOrder);
        }

        if (hasEnoughEntries)
        {
            if (!testedEntry.IsMeaningSameAsWord)
            {
                if (exempleSentence != null)
                {
                    elligibleTests.Add(TestQuestionType.WordFromMeaningMultiple);
                }
                else
                {
                    elligibleTests.Add(TestQuestionType.WordFromMeaningMultipleWithoutExempleSentence);
                }
            }

            if (exempleSentence != null)
            {
                elligibleTests.Add(TestQuestionType.MissingWordReadingFromContextMultiple);
            }
        }

        if (testedEntry.Word.HasKanji)
        {
            // Requires at least 5 kanji in the pool as well as a sentence.
            if (kanjiPool.Count > 4 && exempleSentence != null)
            {
                elligibleTests.Add(TestQuestionType.KanjiFromReadingMultiple);
            }

            if (exempleSentence != null)
            {
                elligibleTests.Add(TestQuestionType.WordReadingOpen);
                elligibleTests.Add(TestQuestionType.WordReadingMultiple);
            }
            else
            {
                elligibleTests.Add(TestQuestionType.WordReadingOpenWithoutExempleSentence);
                elligibleTests.Add(TestQuestionType.WordReadingMultipleWithoutExempleSentence);
            }

            // Reading among other words is limited to words made entirely of kanji, on top of the
            // entry-count and sentence conditions.
            if (hasEnoughEntries && exempleSentence != null && testedEntry.Word.IsFullKanjiWord)
            {
                elligibleTests.Add(TestQuestionType.WordReadingAmongWordsMultiple);
            }
        }

        // Offered only when the word is fully katakana and every character of its hiragana
        // conversion is in the unlocked kana set.
        if(exempleSentence != null && testedEntry.Word.Word.IsFullKatakana() && testedEntry.Word.Word.ConvertKatakanaToHiragana().All(c => unlockedKana.Contains(c)))
        {
            elligibleTests.Add(TestQuestionType.KatakanaFromReadingMultiple);
        }

        if (testedEntry.IsImageElligibleForTest)
        {
            elligibleTests.Add(TestQuestionType.WordFromImageMultiple);
        }

        // The conjugation type is independent of the sentence; it depends on the entry and on the
        // unlocked forms.
        if (IsElligibleForConjugationExercice(testedEntry, conjugationForms))
        {
            elligibleTests.Add(TestQuestionType.ConjugateOpen);
        }

        return elligibleTests;
    }


    /// <summary>
    /// Sentences whose Key is in this set make IsElligibleForWordReadingExercice return false,
    /// which falls back to the sentence-free reading type.
    /// </summary>
    private static readonly HashSet<string> _exempleSentencesNotElligibleForWordReading = new HashSet<string>() { "285" };

    private static bool IsElligibleForWordReadingExercice(ExempleSentence exempleSentence)
    {
        if(exempleSentence == null || _exempleSentencesNotElligibleForWordReading.Contains(exempleSentence.Key))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// False for entries without a conjugation or already conjugated. Otherwise it counts unlocked
    /// forms marked IsElligibleForTests for the entry's type and compares against a per-type
    /// minimum. For example, an iAdj entry with 3 such forms gets false, and one with 4 gets true.
    /// </summary>
    public static bool IsElligibleForConjugationExercice(DictionaryEntry entry, HashSet<UnlockableConjugationForm> conjugationForms)
    {
        if (!entry.HasConjugation() || entry.IsAlreadyConjugated)
        {
            return false;
        }

        ConjugableEntryType conjugatedType = entry.ConjugableEntry.Type;
        int nAvailableConjugationForm = conjugationForms.Count(f => f.IsElligibleForTests && f.ConjugableType == conjugatedType);

        // When FeaturesUnlockedAccessor.Instance exists, "verb" entries ignore the count and
        // depend only on whether "verbDictionaryForm" is unlocked; with no instance, verbs use the
        // default minimum of 2.
        bool useMjDebutSpecialCase = FeaturesUnlockedAccessor.Instance != null && conjugatedType.Key == "verb";
        return useMjDebutSpecialCase ? FeaturesUnlockedAccessor.Instance.IsUnlocked("verbDictionaryForm") : nAvailableConjugationForm >= (conjugatedType.Key switch
        {
            "naAdj" => 6,
            "iAdj" => 4,
            "desu" => 4,
            _ => 2
        });
    }


    /// <summary>
    /// Sentence ordering is always eligible, the audio variant is added on a 50% draw, and the
    /// particle question is added only for particles with at least 3 candidate alternatives.
    /// </summary>
    private static List<TestQuestionType> GetGrammarQuestionTypes(DictionaryEntry testedEntry, DictionaryEntry[] candidates)
    {
        List<TestQuestionType> elligibleTests = new List<TestQuestionType> { TestQuestionType.PutSentenceInCorrectOrder };

        if (Utils.RandomTirage(0.5f))
        {
            elligibleTests.Add(TestQuestionType.PutSentenceInCorrectOrderFromAudio);
        }

        if (testedEntry.IsParticle() && WordSimilarityFinderUtils.GetCandidatesForParticleQuestion(testedEntry, candidates).Length >= 3)
        {
            elligibleTests.Add(TestQuestionType.ParticleInSentenceMultiple);
        }

        return elligibleTests;
    }
}
