/*
 * A test built from a set of entries to review, with one question generated per entry from what
 * the player has unlocked: words, kanji, kana, example sentences and conjugation forms. The
 * question array and the config's retry-per-question count are passed to the base class.
 */
using System.Collections.Generic;

public class SmartTest : LanguageTest
{
    public SmartTest(IJapaneseTestConfig config, DictionaryEntry[] testedElements, DictionaryEntry[] unlockedWords,
        Dictionary<char, KanjiEntry> unlockedKanji, ExempleSentence[] exempleSentences, HashSet<char> unlockedKana,
        JapaneseWordsDictionaries dictionaries, HashSet<UnlockableConjugationForm> conjugationForms)
        : base(
            GenerateQuestions(config, testedElements, unlockedWords, unlockedKanji, exempleSentences, unlockedKana,
                dictionaries,
                conjugationForms),
            config.RetryPerQuestion)
    {
    }

    /// <summary>
    /// Static because it runs inside the base constructor call, where no instance method can be
    /// used.
    /// </summary>
    private static TestQuestion[] GenerateQuestions(IJapaneseTestConfig config, DictionaryEntry[] testedEntries,
        DictionaryEntry[] all, Dictionary<char, KanjiEntry> unlockedKanji,
        ExempleSentence[] exempleSentences, HashSet<char> unlockedKana, JapaneseWordsDictionaries dictionaries,
        HashSet<UnlockableConjugationForm> conjugationForms)
    {
        return JapaneseTestGenerationUtils.GenerateOneQuestionPerEntries(config, testedEntries, all,
            unlockedKanji,
            exempleSentences, unlockedKana, dictionaries, conjugationForms);
    }
}
