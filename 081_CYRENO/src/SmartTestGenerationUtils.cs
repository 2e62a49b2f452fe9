/*
 * Chooses the words for a smart test from the review schedule and builds the test from the
 * player's unlocked content. Words eligible for review today come first, then words eligible at
 * all, and otherwise a random sample. The result is capped at the question count set in game
 * options.
 */
using System.Linq;
using Tools;
using UnityEngine;

public static class SmartTestGenerationUtils
{
    private static DictionaryEntry[] GetWordsForSmartTest(LearningWordsSaveDataHolder wordsDueDate,
        JapaneseWordDictionary wordDictionary)
    {
        // The order of this sequence is kept by the filters below, so the cap takes the earliest
        // words.
        System.Collections.Generic.IEnumerable<WordToLearn> wordsToFocusOn = wordsDueDate.GetWordsByReviewDeadline();
        var nQuestions = GameOptions.Instance.TestQuestionNumber.Value;

        // The sequence is enumerated again by Any, Where and the loop below.
        if (wordsToFocusOn.Any(w => w.IsElligibleToReviewToday))
        {
            wordsToFocusOn = wordsToFocusOn.Where(w => w.IsElligibleToReviewToday);
        }
        else if (wordsToFocusOn.Any(w => w.IsElligibleToReview))
        {
            wordsToFocusOn = wordsToFocusOn.Where(w => w.IsElligibleToReview);
        }
        else
        {
            var count = wordsToFocusOn.Count();
            // When no word is eligible, picks min(count, nQuestions) at random. For example, 5
            // words and 10 questions picks all 5.
            wordsToFocusOn = wordsToFocusOn.PickNRandomElements(Mathf.Min(count, nQuestions));
        }


        var entriesToFocusOn = new System.Collections.Generic.List<DictionaryEntry>();
        int i = 0;
        foreach (var word in wordsToFocusOn)
        {
            var entry = wordDictionary.Get(word.Key);
            entriesToFocusOn.Add(entry);
            i++;
            // Caps the selection. For example, 30 words eligible today with 10 questions keeps
            // only the first 10.
            if (i == nQuestions) break;
        }


        return entriesToFocusOn.ToArray();
    }

    public static SmartTest GenerateTest(
        WordsSavedDataHolder wordSavedData,
        JapaneseWordsDictionaries dictionaries,
        ConjugationSaveDataHolder conjugationSavedData,
        ExempleSentencesDictionary exempleSentences,
        LearningWordsSaveDataHolder wordsDueDate,
        JapaneseWordDictionary wordDictionary
    )
    {
        var entries = GetWordsForSmartTest(wordsDueDate, wordDictionary);

        // Uses a new default config each time. The full unlocked word list, kanji, kana, sentences
        // and conjugation forms supply the question content.
        return new SmartTest(
            new SmartTestConfig(), entries, wordSavedData.GetWords(false), wordSavedData.GetUnlockedKanjisDictionary(),
            exempleSentences.GetUnlockedExempleSentences(),
            wordSavedData.GetCharKanaUnlocked(), dictionaries, conjugationSavedData.GetUnlockedFormsForTest()
        );
    }
}
