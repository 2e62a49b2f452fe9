/*
 * Builds a vocabulary test from a given set of words. The constructor passes them, along with the
 * unlocked word pool and the unlocked kanji, kana, sentences and conjugation forms, to a shared
 * generator. The resulting questions and the config's retry count go to the base test.
 */
using System.Collections.Generic;
using Tools;

/// <summary>
/// A test focused on vocabulary knowledge
/// </summary>
public class FocusVocabularyTest : LanguageTest
{

    public readonly FocusVocabularyTestConfig Config;

    public FocusVocabularyTest(
        FocusVocabularyTestConfig config,
        DictionaryEntry[] wordsToTest,
        DictionaryEntry[] unlockedWords, 
        Dictionary<char, KanjiEntry> unlockedKanji,
        ExempleSentence[] exempleSentences,
        HashSet<char> unlockedKana,
        JapaneseWordsDictionaries dictionaries,
        HashSet<UnlockableConjugationForm> conjugationForms)
        : base(
            GenerateQuestions(config, wordsToTest, unlockedWords, unlockedKanji, exempleSentences, unlockedKana, dictionaries, conjugationForms), 
            config.RetryPerQuestion)
    {
        Config = config;
    }

    private static TestQuestion[] GenerateQuestions(
        FocusVocabularyTestConfig config,
        DictionaryEntry[] wordsToTest,
        DictionaryEntry[] all,
        Dictionary<char, KanjiEntry> unlockedKanji,
        ExempleSentence[] exempleSentences,
        HashSet<char> unlockedKana,
        JapaneseWordsDictionaries dictionaries,
        HashSet<UnlockableConjugationForm> conjugationForms)
    {
        // Only wordsToTest is chosen per test by the caller; `all` is the general unlocked pool.
        return JapaneseTestGenerationUtils.GenerateOneQuestionPerEntries(
            config,
            wordsToTest,
            all,
            unlockedKanji,
            exempleSentences,
            unlockedKana,
            dictionaries,
            conjugationForms);
    }

}
