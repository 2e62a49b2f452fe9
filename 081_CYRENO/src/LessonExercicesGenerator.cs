/*
 * Builds the exercise sequence for a lesson when the sibling lesson container enters the Started
 * state, then hands the sequence back to that container. The lesson type chooses the generator.
 * Word lessons get reading-writing exercises and flash-card association groups. Conjugation
 * lessons get form-writing exercises from forced and randomly picked unlocked words. Grammar
 * single-topic lessons get shuffled sentence-ordering exercises. Any other case, or a lesson
 * flagged to skip exercises, gets an empty sequence built from null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tools;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(LessonDataContainer))]
public class LessonExercicesGenerator : MonoBehaviour
{
    /// <summary>
    /// Number of extra wrong blocks mixed into each sentence-ordering exercise.
    /// </summary>
    const int ParasiteBlocksForSentence = 2;

    /// <summary>
    /// Upper bound on words in one flash-card association group, and the base of the group-size
    /// arithmetic.
    /// </summary>
    const int FlashCardExerciceMaxWords = 4;

    [SerializeField]
    JapaneseWordDictionary _dictionary;

    [SerializeField]
    ExempleSentencesDictionary _exempleSentences;

    [SerializeField]
    WordsSavedDataHolder _savedWordData;

    [SerializeField]
    JapaneseWordsDictionaries _dictionaries;

    LessonDataContainer _data;

    void Awake()
    {
        _data= GetComponent<LessonDataContainer>();
        // The current state value is skipped on subscribe, so generation runs only on a change to
        // Started seen after Awake, not for a state already set.
        _data.CurrentLessonState
            .SkipLatestValueOnSubscribe()
            .Where(s => s == LessonState.Started)
            .Subscribe(_ => OnLessonStarted())
            .AddTo(gameObject);
    }

    void OnLessonStarted()
    {
        ExerciceSequence sequenceToSet = GenerateExerciceSequence(_data.LessonData);
        _data.SetExerciceSequence(sequenceToSet);
    }

    ExerciceSequence GenerateExerciceSequence(LessonData data)
    {
        if(!data.SkipExercices)
        {
            if (data is WordLessonData wordLessonData)
            {
                return GenerateWordLessonExercices(wordLessonData);
            }
            if (data is ConjugationLessonData conjugationLessonData)
            {
                return GenerateConjugationExercices(conjugationLessonData);
            }
            // Grammar single-topic lessons without example sentences fall through to the empty
            // sequence.
            if (data is SingleTopicLessonData singleTopicLessonData && singleTopicLessonData.IsGrammar && !singleTopicLessonData.ExempleSentences.IsNullOrEmpty())
            {
                return GenerateSingleTopicGrammarLessonExercices(singleTopicLessonData);
            }
        }

        return new ExerciceSequence(null);
    }

    ExerciceSequence GenerateWordLessonExercices(WordLessonData lesson)
    {
        // Words are processed in their in-group order, so exercises and association groups follow
        // the lesson's word order.
        List<DictionaryEntry> wordsFromLesson = _dictionary.GetWordsFromLesson(lesson)
            .OrderBy(e => e.IndexInGroup)
            .ToList();

        List<Exercice> exercices = new List<Exercice>();

        // Only ordinary words are counted, because proper nouns and grammar entries never join
        // association groups.
        int nWords = wordsFromLesson.Count(w => !w.IsProperNoun() && !w.IsGrammar);

        List<DictionaryEntry> assosButtonMakingGroupOf = new List<DictionaryEntry>();
        // The group size is chosen from the total up front and recomputed after each emitted
        // group.
        int assoMakingGroupSize = GetWordsNumberForNextExercice(nWords);

        var allWordsUnlocked = _savedWordData.GetWords(false);
        var kanjiDictionary = _savedWordData.GetUnlockedKanjisDictionary();
        foreach (DictionaryEntry word in wordsFromLesson)
        {
            if (ShouldSkipWord(word))
                continue;
            
            // Grammar entries get at most a reading exercise and an example-sentence exercise, and
            // never join a group.
            if(word.IsGrammar)
            {
                if(!word.IsMultiElement)
                {
                    // A reading exercise is only worth asking for a grammar word longer than one
                    // character.
                    if(word.Word.Word.Length > 1)
                        exercices.Add(new WriteEntryReadingExercice(word));
                }
                ExempleSentence exempleSentence = _exempleSentences.GetMainExempleSentence(word.Key);
                if (exempleSentence != null)
                {
                    exercices.Add(GenerateExempleSentenceExercice(word, exempleSentence, allWordsUnlocked, kanjiDictionary));
                }
                continue;
            }

            // A reading exercise is added only when the word has kanji or a reading longer than
            // one character.
            if (word.Word.HasKanji || word.Word.Reading.Length > 1)
            {
                exercices.Add(new WriteEntryReadingExercice(word));
            }

            // Proper nouns can still get a reading exercise but are kept out of association
            // groups.
            if(word.IsProperNoun())
                continue;

            assosButtonMakingGroupOf.Add(word);

            // The count of ordinary words still to place. When it reaches zero, the last partial
            // group is flushed.
            nWords--;
            int nTouchedWord = assosButtonMakingGroupOf.Count;
            // A group needs at least two words, so a lesson with a single ordinary word produces
            // no association exercise.
            if (nTouchedWord > 1)
            {
                // Example with 5 ordinary words. The first size is 3, and a group of 3 is emitted
                // with 2 words remaining. The size then becomes 2, and the final pair is emitted.
                if (nTouchedWord == assoMakingGroupSize || nWords == 0)
                {
                    FlashCardAssociationExercice association = new FlashCardAssociationExercice(assosButtonMakingGroupOf.ToArray(), word);
                    exercices.Add(association);

                    assoMakingGroupSize = GetWordsNumberForNextExercice(nWords);
                    nTouchedWord = 0;
                    assosButtonMakingGroupOf.Clear();
                }
            }
        }

        return new ExerciceSequence(exercices.ToArray());
    }

    /// <summary>
    /// Skips a proper noun only when the option to skip them is on and the noun is one of two
    /// hard-coded words already discovered by the player. Every other word is kept.
    /// </summary>
    bool ShouldSkipWord(DictionaryEntry word)
    {
        if (word.IsProperNoun() && GameOptions.Instance.SkipProperNounInLessons.Value)
        {
            if (word.Word.Word == "たなか" || word.Word.Word == "まり")
                if (_savedWordData.IsDiscovered(word.Key))
                    return true; // already saw this proper noun, skip it.

        }
        return false;
    }

    /// <summary>
    /// Chooses a group size that splits the remaining words evenly where possible. Examples: 8
    /// gives 4, 6 gives 3, 10 gives 2, and 11 gives 4 since it is at least 8. 7 gives ceil(3.5) =
    /// 4, and 5 gives 3. 1 gives 1 and 0 gives 4, but neither can form a group.
    /// </summary>
    static int GetWordsNumberForNextExercice(int remainingWords)
    {
        if (remainingWords % FlashCardExerciceMaxWords == 0)
            return FlashCardExerciceMaxWords;
        if (remainingWords % (FlashCardExerciceMaxWords - 1) == 0)
            return FlashCardExerciceMaxWords - 1;
        if (remainingWords % 2 == 0)
            return 2;
        if (remainingWords >= 2 * FlashCardExerciceMaxWords)
            return FlashCardExerciceMaxWords;
        return Mathf.CeilToInt((float)remainingWords / 2);
    }

    ExerciceSequence GenerateConjugationExercices(ConjugationLessonData conjugationLesson)
    {
        List<Exercice> exercices = new List<Exercice>();

        // Each exercise entry in the lesson contributes its own set of words, and the forced words
        // are added again for every entry.
        foreach (ConjugationLessonExerciceData exercice in conjugationLesson.Exercices)
        {
            DictionaryEntry[] dictionaryEntries = PickUpDictionaryEntriesForConjugationExercice(conjugationLesson, exercice);

            exercices.AddRange(dictionaryEntries.Select(w => GenerateConjugationExercice(w, exercice)).Where(e => e != null));
        }

        return new ExerciceSequence(exercices.ToArray());
    }

    Exercice GenerateConjugationExercice(DictionaryEntry entry, ConjugationLessonExerciceData exerciceData)
    {
        // Drops words with no conjugable data or a conjugable type that differs from the target
        // form's. This filters forced words too, which get no other check.
        if (entry.ConjugableEntry == null || entry.ConjugableEntry.Type != exerciceData.DestinationForm.ConjugableType)
            return null;

        return new WriteConjugationFormExercice(entry, exerciceData.OriginForm, exerciceData.DestinationForm);
    }

    DictionaryEntry[] PickUpDictionaryEntriesForConjugationExercice(ConjugationLessonData conjugationLesson, ConjugationLessonExerciceData exerciceData)
    {
        List<DictionaryEntry> entries = new List<DictionaryEntry>();

        if(!conjugationLesson.EntryKeysToForceInExercices.IsNullOrEmpty())
        {
            foreach(string key in conjugationLesson.EntryKeysToForceInExercices)
            {
                entries.Add(_dictionary.Get(key));
            }
        }

        // Forced words come first in the list, followed by the random picks.
        entries.AddRange(PickUpRandomEntriesFromUnlockedWordForConjugationExercice(conjugationLesson, exerciceData));

        return entries.ToArray();
    }

    DictionaryEntry[] PickUpRandomEntriesFromUnlockedWordForConjugationExercice(ConjugationLessonData lesson, ConjugationLessonExerciceData exerciceData)
    {
        // Candidates are unlocked words, minus forced and excluded keys, that have both the origin
        // and target forms and the target's conjugable type.
        DictionaryEntry[] entries = _savedWordData.GetWords(false)
            .Select(w => w.Key)
            .Where(k => lesson.EntryKeysToForceInExercices.IsNullOrEmpty() || !lesson.EntryKeysToForceInExercices.Contains(k))
            .Where(k => lesson.EntryKeysToExcludeInExercices.IsNullOrEmpty() || !lesson.EntryKeysToExcludeInExercices.Contains(k))
            .Select(k => _dictionary.Get(k))
            .Where(entry => IsEntryConcernedWithLesson(entry, exerciceData.OriginForm, exerciceData.DestinationForm))
            .ToArray();

        // Caps the random picks at the configured exercise count. If fewer candidates qualify, all
        // of them are used.
        if (entries.Length > exerciceData.NExercices)
        {
            return entries.PickNRandomElements(exerciceData.NExercices);
        }

        return entries;
    }

    bool IsEntryConcernedWithLesson(DictionaryEntry entry, UnlockableConjugationForm originForm, UnlockableConjugationForm destinationForm)
    {
        if (!entry.HasConjugationForm(originForm.Form) || !entry.HasConjugationForm(destinationForm.Form))
            return false;

        return destinationForm.ConjugableType == entry.ConjugableEntry.Type;
    }

    ExerciceSequence GenerateSingleTopicGrammarLessonExercices(SingleTopicLessonData lesson)
    {
        // Repeats the caller's check so a direct call on a non-grammar lesson, or one with no
        // sentences, still returns an empty sequence.
        if(!lesson.IsGrammar || lesson.ExempleSentences.IsNullOrEmpty())
            return new ExerciceSequence(null);

        DictionaryEntry[] unlockedWords = _savedWordData.GetWords(false);
        Dictionary<char, KanjiEntry> kanjiDic = _savedWordData.GetUnlockedKanjisDictionary();
        
        List<Exercice> exercices = new List<Exercice>();

        foreach(ExempleSentence sentence in lesson.ExempleSentences)
        {
            PutSentenceInCorrectOrderExercice exercice = GenerateExempleSentenceExercice(lesson, sentence, unlockedWords, kanjiDic);

            exercices.Add(exercice);
        }

        // One sentence-ordering exercise per example sentence, in random order.
        exercices.Shuffle();

        return new ExerciceSequence(exercices.ToArray());
    }
    
    PutSentenceInCorrectOrderExercice GenerateExempleSentenceExercice(ILessonTopic topic, ExempleSentence exempleSentence, DictionaryEntry[] unlockedWords, Dictionary<char, KanjiEntry> unlockedKanji)
    {
        // Shared by word and grammar lessons; the topic passed is either the dictionary entry or
        // the single-topic lesson.
        return new PutSentenceInCorrectOrderExercice(topic, exempleSentence, ParasiteBlocksForSentence, unlockedWords, unlockedKanji, _dictionaries);
    }
}
