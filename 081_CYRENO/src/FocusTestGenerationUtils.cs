/*
 * Static factories that turn preset parameters into the four focus test kinds. Each one builds the
 * matching config, gathers unlocked data from the saved-data holders and passes it all to the
 * test's constructor, where the questions are generated. Vocabulary and kanji tests fall back to
 * random picks when the caller gives no selection.
 */
using System.Linq;
using Tools;

/// <summary>
/// Contains some methods to generate focus tests from preset parameters
/// </summary>
public static class FocusTestGenerationUtils
{

    public static FocusVocabularyTest GenerateVocabularyTest(
        DictionaryEntry[] words,
        int nQuestions,
        TestQuestionType[] allowedQuestions,
        
        WordsSavedDataHolder wordSavedData,
        ExempleSentencesDictionary exempleSentences,
        JapaneseWordsDictionaries dictionaries,
        ConjugationSaveDataHolder conjugationSavedData)
    {
        // The config is built before the fallback below, so it records the words exactly as
        // passed, which may be null or empty.
        var vocabConfig = new FocusVocabularyTestConfig(nQuestions, words, allowedQuestions);
        // With no chosen words, nQuestions words are drawn at random from the vocabulary list
        // instead.
        if (words.IsNullOrEmpty())
            words = wordSavedData.GetVocabularyWords().PickNRandomElements(nQuestions).ToArray();

        // The whole vocabulary list is passed as the unlocked pool, separate from the words under
        // test.
        var other = wordSavedData.GetVocabularyWords();

        return new FocusVocabularyTest(
            vocabConfig,
            words,
            other,
            wordSavedData.GetUnlockedKanjisDictionary(),
            exempleSentences.GetUnlockedExempleSentences(),
            wordSavedData.GetCharKanaUnlocked(),
            dictionaries,
            conjugationSavedData.GetUnlockedFormsForTest());
    }

    public static FocusGrammarTest GenerateGrammarTest(
        DictionaryEntry word,
        TestQuestionType[] allowedQuestions,
        int nQuestions,

        WordsSavedDataHolder wordSavedData,
        ExempleSentencesDictionary exempleSentences,
        JapaneseWordsDictionaries dictionaries,
        ConjugationSaveDataHolder conjugationSavedData)
    {
        // Only the single tested word is chosen here; the unlocked pool comes from
        // GetWords(false).
        return new FocusGrammarTest(
            new FocusGrammarTestConfig(nQuestions, allowedQuestions),
            word,
            wordSavedData.GetWords(false),
            wordSavedData.GetUnlockedKanjisDictionary(),
            exempleSentences.GetUnlockedExempleSentences(),
            wordSavedData.GetCharKanaUnlocked(),
            dictionaries,
            conjugationSavedData.GetUnlockedFormsForTest());
    }

    public static FocusConjugationTest GenerateConjugationTest(
        int nQuestions,
        TestQuestionType[] allowedQuestions,
        
        ConjugableEntryType conjugableType,
        UnlockableConjugationForm[] originForms,
        UnlockableConjugationForm[] destinationForms,
        
        WordsSavedDataHolder wordSavedData,
        ConjugationSaveDataHolder conjugationSavedData)
    {
        // Conjugation tests use a narrower pool: only saved words matching the type and the origin
        // and destination forms, plus the unlocked forms of that one type.
        return new FocusConjugationTest(
            new FocusConjugationTestConfig(
                nQuestions,
                conjugableType,
                originForms,
                destinationForms,
                allowedQuestions),
            wordSavedData.GetConjugableWordsFromTypeAndForms(
                conjugableType,
                originForms,
                destinationForms),
            conjugationSavedData.GetUnlockedFormsForType(conjugableType, false));
    }

    public static FocusKanjiTest GenerateKanjiTest(
        char[] kanjiToTest,
        int maxQuestions,
        TestQuestionType[] allowedQuestions,
        
        WordsSavedDataHolder wordSavedData,
        ExempleSentencesDictionary exempleSentences,
        JapaneseWordsDictionaries dictionaries,
        ConjugationSaveDataHolder conjugationSavedData)
    {
        // As with vocabulary, the config keeps the kanji as passed, before the random fallback.
        var config = new FocusKanjiTestConfig(maxQuestions, kanjiToTest, allowedQuestions);
        // With no selection, maxQuestions kanji are drawn at random from the keys of the unlocked
        // kanji dictionary.
        if (kanjiToTest.IsNullOrEmpty())
            kanjiToTest = wordSavedData.GetUnlockedKanjisDictionary().Keys.PickNRandomElements(maxQuestions).ToArray();

        
        var all = wordSavedData.GetWords(false);
        
        return new FocusKanjiTest(
            config,
            kanjiToTest,
            all,
            wordSavedData.GetUnlockedKanjisDictionary(),
            exempleSentences.GetUnlockedExempleSentences(),
            wordSavedData.GetCharKanaUnlocked(),
            dictionaries,
            conjugationSavedData.GetUnlockedFormsForTest());
    }

}
