/*
 * Builds a fresh test of the same kind and with the same settings as the test held in the
 * current-test variable, so that a finished test can be taken again with new questions.
 * GenerateTest reads the variable, picks a generator from the test's runtime type, and passes the
 * previous test's configuration together with this component's serialized save data and
 * dictionaries to the shared generation utilities. A smart test carries no settings over and is
 * rebuilt from the review schedule.
 */
using UnityEngine;

public class CurrentTestReplayGenerator : MonoBehaviour, ILanguageTestGenerator
{
    [SerializeField] private LanguageTestVariable _currentTest;
    [SerializeField] private LearningWordsSaveDataHolder _wordsDueDate;
    [SerializeField] private JapaneseWordDictionary _wordDictionary;
    [SerializeField] private WordsSavedDataHolder _wordSavedData;
    [SerializeField] private ExempleSentencesDictionary _exempleSentences;
    [SerializeField] private JapaneseWordsDictionaries _dictionaries;
    [SerializeField] private ConjugationSaveDataHolder _conjugationSavedData;


    public LanguageTest GenerateTest()
    {
        var currentTest = _currentTest.Value;

        // The first case that matches the runtime type wins, so a test type that matches several
        // patterns goes to the earliest one.
        switch (currentTest)
        {
            case SmartTest asSmart:
                return GenerateSmartTest();
            case FocusGrammarTest asGrammar:
                return GenerateGrammarFocusTest(asGrammar);
            case FocusConjugationTest asConjugation:
                return GenerateConjugationFocusTest(asConjugation);
            case FocusKanjiTest asKanji:
                return GenerateKanjiFocusTest(asKanji);
            case FocusVocabularyTest asVoca:
                return GenerateVocabularyFocusTest(asVoca);
        }

        // A null current test, or a type not listed above, returns null, and callers must handle
        // that.
        return null;
    }

    /// <summary>
    /// Nothing is taken from the previous smart test; its words are chosen again from the current
    /// due-date data.
    /// </summary>
    private SmartTest GenerateSmartTest()
    {
        return SmartTestGenerationUtils.GenerateTest(
            _wordSavedData, _dictionaries, _conjugationSavedData,
            _exempleSentences, _wordsDueDate, _wordDictionary);
    }

    /// <summary>
    /// Keeps the tested element, allowed question kinds and question count. The questions
    /// themselves are generated again from the current save data. This utility takes
    /// AllowedQuestions before NQuestions, while the other focus generators take NQuestions first.
    /// </summary>
    private FocusGrammarTest GenerateGrammarFocusTest(FocusGrammarTest previousTest)
    {
        return FocusTestGenerationUtils.GenerateGrammarTest(previousTest.TestedElement,
            previousTest.Config.AllowedQuestions,
            previousTest.Config.NQuestions,
            _wordSavedData, _exempleSentences, _dictionaries, _conjugationSavedData);
    }

    /// <summary>
    /// Needs only word and conjugation save data; the origin and destination forms and the entry
    /// type are copied from the previous configuration.
    /// </summary>
    private FocusConjugationTest GenerateConjugationFocusTest(FocusConjugationTest previousTest)
    {
        return FocusTestGenerationUtils.GenerateConjugationTest(
            previousTest.Config.NQuestions,
            previousTest.Config.AllowedQuestions,
            previousTest.Config.ConjugableEntryType,
            previousTest.Config.OriginForms,
            previousTest.Config.DestinationForms,
            _wordSavedData,
            _conjugationSavedData
        );
    }

    private FocusKanjiTest GenerateKanjiFocusTest(FocusKanjiTest previousTest)
    {
        return FocusTestGenerationUtils.GenerateKanjiTest(
            previousTest.Config.KanjiToTest,
            previousTest.Config.NQuestions,
            previousTest.Config.AllowedQuestions,
            _wordSavedData,
            _exempleSentences,
            _dictionaries,
            _conjugationSavedData
        );
    }

    private FocusVocabularyTest GenerateVocabularyFocusTest(FocusVocabularyTest previousTest)
    {
        return FocusTestGenerationUtils.GenerateVocabularyTest(
            previousTest.Config.WordsToTest,
            previousTest.Config.NQuestions,
            previousTest.Config.AllowedQuestions,
            _wordSavedData,
            _exempleSentences,
            _dictionaries,
            _conjugationSavedData
        );
    }
}
