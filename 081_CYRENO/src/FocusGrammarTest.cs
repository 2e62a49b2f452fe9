/*
 * Builds a test centred on one dictionary entry. The constructor forwards the config, the tested
 * entry and the pools of unlocked words, kanji, kana, example sentences and conjugation forms to a
 * shared generator. The resulting questions and the config's retry count go to the base test, and
 * the tested entry and config are stored only after the base constructor has run.
 */
using System.Collections.Generic;
using Tools;

/// <summary>
/// Focused test on a single grammar entry
/// </summary>
public class FocusGrammarTest : LanguageTest
{

    public readonly DictionaryEntry TestedElement;
    public readonly FocusGrammarTestConfig Config;

    public FocusGrammarTest(
        FocusGrammarTestConfig config,
        DictionaryEntry testedElement, 
        DictionaryEntry[] unlockedWords, 
        Dictionary<char, KanjiEntry> unlockedKanji,
        ExempleSentence[] exempleSentences,
        HashSet<char> unlockedKana,
        JapaneseWordsDictionaries dictionaries,
        HashSet<UnlockableConjugationForm> conjugationForms)
        : base(
            GenerateQuestions(config.NQuestions, config, testedElement, unlockedWords, unlockedKanji, exempleSentences, unlockedKana, dictionaries, conjugationForms), 
            config.RetryPerQuestion)
    {
        TestedElement = testedElement;
        Config = config;
    }

    private static TestQuestion[] GenerateQuestions(
        int nQuestions,
        FocusGrammarTestConfig config,
        DictionaryEntry testedEntries, 
        DictionaryEntry[] all,
        Dictionary<char, KanjiEntry> unlockedKanji,
        ExempleSentence[] exempleSentences,
        HashSet<char> unlockedKana,
        JapaneseWordsDictionaries dictionaries,
        HashSet<UnlockableConjugationForm> conjugationForms)
    {
        // The question count comes in as its own argument, which the constructor fills from
        // config.NQuestions; the fourth argument is a fixed false.
        return JapaneseTestGenerationUtils.GenerateUniqueEntryQuestions(
            config,
            testedEntries,
            nQuestions,
            false,
            all,
            unlockedKanji,
            exempleSentences,
            unlockedKana,
            dictionaries,
            conjugationForms);
     }
}
