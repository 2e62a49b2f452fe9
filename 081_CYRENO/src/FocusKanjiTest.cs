/*
 * Builds a kanji-centred test by first choosing words that contain the requested kanji. It then
 * generates questions from those words, while also passing the full word list and the unlocked
 * kanji, kana, sentences and forms. The base test receives those questions and the config's retry
 * count.
 */
using System.Collections.Generic;
using System.Linq;
using Tools;
using UnityEngine;


/// <summary>
/// A test where kanji knowledge is focused.
/// </summary>
public class FocusKanjiTest : LanguageTest
{

    public readonly FocusKanjiTestConfig Config;

    public FocusKanjiTest(
        FocusKanjiTestConfig config,
        char[] kanjiToTest,
        DictionaryEntry[] unlockedWords,
        Dictionary<char, KanjiEntry> unlockedKanji,
        ExempleSentence[] exempleSentences,
        HashSet<char> unlockedKana,
        JapaneseWordsDictionaries dictionaries,
        HashSet<UnlockableConjugationForm> conjugationForms)
        : base(
            GenerateQuestions(config, kanjiToTest, unlockedWords, unlockedKanji, exempleSentences, unlockedKana,
                dictionaries, conjugationForms),
            config.RetryPerQuestion)
    {
        Config = config;
    }

    private static TestQuestion[] GenerateQuestions(
        FocusKanjiTestConfig config,
        char[] kanjiToTest,
        DictionaryEntry[] all,
        Dictionary<char, KanjiEntry> unlockedKanji,
        ExempleSentence[] exempleSentences,
        HashSet<char> unlockedKana,
        JapaneseWordsDictionaries dictionaries,
        HashSet<UnlockableConjugationForm> conjugationForms)
    {
        return JapaneseTestGenerationUtils.GenerateOneQuestionPerEntries(
            config,
            GetWordsForKanjiTest(kanjiToTest, all, config.NQuestions),
            all,
            unlockedKanji,
            exempleSentences,
            unlockedKana,
            dictionaries,
            conjugationForms);
    }

    private static DictionaryEntry[] GetWordsForKanjiTest(char[] kanjiToTest, DictionaryEntry[] unlockedWords, int maxQuestions)
    {
        // Raising the cap to the kanji count means that 3 kanji with NQuestions 2 give a cap of 3,
        // so each kanji can still get a word of its own.
        maxQuestions = Mathf.Max(maxQuestions, kanjiToTest.Length); // Make sure at least one word with each kanji is used
        var dict = new List<DictionaryEntry>();
        // Candidates exclude entries flagged IsNotInLesson and must be written with kanji,
        // including at least one tested kanji.
        var wordsWithKanji = unlockedWords
            .Where(w => !w.IsNotInLesson && w.Word.HasKanji && kanjiToTest.Any(k => w.Word.Word.Contains(k)))
            .ToList();
        // The count is limited by how many candidates exist: a cap of 10 with 6 candidates yields
        // 6.
        var nQuestions = Mathf.Min(maxQuestions, wordsWithKanji.Count);
        

        foreach (var kanji in kanjiToTest)
        {
            // Find random words
            var entries = wordsWithKanji.Where(c => c.Word.Word.Contains(kanji));
            var entry = entries.PickOneRandomElement();
            // A kanji whose pick comes back null gets no dedicated word, for example when its only
            // candidate was already taken for an earlier kanji.
            if (entry == null) continue;

            dict.Add(entry);
            // Removing the chosen word keeps it from being picked again, both for later kanji and
            // for the filler below.
            wordsWithKanji.Remove(entry);
        }
        // Never negative: each dedicated pick is a distinct candidate and the cap is at least the
        // kanji count, so dict.Count cannot exceed nQuestions.
        var remainingQuestions = nQuestions - dict.Count;

        wordsWithKanji.Shuffle();
        dict.AddRange(wordsWithKanji.Take(remainingQuestions));
        
        return dict.ToArray();
    }
}
