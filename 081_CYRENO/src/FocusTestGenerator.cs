/*
 * Unity component that builds the focus test matching the test type selected in a parent
 * FocusTestDataContainer. Awake caches the parent containers that hold the selected kanji, the
 * selected words and the focus settings. GenerateTest compares the selected type with four
 * configured type assets and routes to FocusTestGenerationUtils. Each route passes that type's
 * allowed questions, the question count option and the saved-data holders.
 */
using System.Linq;
using UnityEngine;

public class FocusTestGenerator : MonoBehaviour, ILanguageTestGenerator
{

    [Header("Focus Tests")]
    [SerializeField] private FocusTestType _grammar;
    [SerializeField] private FocusTestType _conjugation;
    [SerializeField] private FocusTestType _kanji;
    [SerializeField] private FocusTestType _vocabulary;

    [Header("Other Data")]
    [SerializeField] private WordsSavedDataHolder _wordSavedData;
    [SerializeField] private ExempleSentencesDictionary _exempleSentences;
    [SerializeField] private JapaneseWordsDictionaries _dictionaries;
    [SerializeField] private ConjugationSaveDataHolder _conjugationSavedData;
    
    private FocusTestDataContainer _focusTestData;
    private KanjiModelListDataContainer _selectedKanji;
    private DictionaryEntryListDataContainer _selectedWords;

    /// <summary>
    /// Read from GameOptions on every access, so each generated test uses the current option value.
    /// </summary>
    private int NQuestions => GameOptions.Instance.TestQuestionNumber.Value;

    private void Awake()
    {
        _selectedKanji = GetComponentInParent<KanjiModelListDataContainer>();
        _selectedWords = GetComponentInParent<DictionaryEntryListDataContainer>();
        _focusTestData = GetComponentInParent<FocusTestDataContainer>();
    }

    public LanguageTest GenerateTest()
    {
        var testType = _focusTestData.TestTypeProperty.Value;

        if (testType == _grammar) return GenerateGrammarTest();
        if (testType == _conjugation) return GenerateConjugationTest();
        if (testType == _kanji) return GenerateKanjiTest();
        if (testType == _vocabulary) return GenerateVocabularyTest();

        // A selected type equal to none of the four assets produces no test.
        return null;
    }

    private DictionaryEntry GetSelectedWord()
    {
        // Looked up on each call rather than cached, and reads the word currently selected in that
        // parent list.
        return GetComponentInParent<WordListDataContainer>().SelectedWord.Value;
    }

    private LanguageTest GenerateVocabularyTest()
    {
        return FocusTestGenerationUtils.GenerateVocabularyTest(
            GetSelectedWords(),
            NQuestions,
            _vocabulary.AllowedQuestions,
            _wordSavedData,
            _exempleSentences,
            _dictionaries,
            _conjugationSavedData);
    }

    private LanguageTest GenerateConjugationTest()
    {
        // ToArray copies the origin and destination selections, so the test gets them as they
        // stand at this moment.
        return FocusTestGenerationUtils.GenerateConjugationTest(
            NQuestions,
            _conjugation.AllowedQuestions,
            _focusTestData.ConjugableTypeProperty.Value,
            _focusTestData.OriginConjugationForms.ToArray(),
            _focusTestData.DestinationConjugationForms.ToArray(),
            _wordSavedData,
            _conjugationSavedData);
    }

    private FocusGrammarTest GenerateGrammarTest()
    {
        return FocusTestGenerationUtils.GenerateGrammarTest(
            GetSelectedWord(),
            _grammar.AllowedQuestions,
            NQuestions,
            _wordSavedData,
            _exempleSentences,
            _dictionaries,
            _conjugationSavedData);
    }

    private FocusKanjiTest GenerateKanjiTest()
    {
        return FocusTestGenerationUtils.GenerateKanjiTest(
            GetSelectedKanjiList(),
            NQuestions,
            _kanji.AllowedQuestions,
            _wordSavedData,
            _exempleSentences,
            _dictionaries,
            _conjugationSavedData);
    }

    private char[] GetSelectedKanjiList()
    {
        // An empty selection becomes null, so GenerateKanjiTest falls back to random unlocked
        // kanji.
        if (_selectedKanji.KanjiList.Count == 0) return null;
        return _selectedKanji.KanjiList.Select(k => k.KanjiEntry.Kanji).ToArray();
    }

    private DictionaryEntry[] GetSelectedWords()
    {
        // Likewise, no selected words means null, which makes the vocabulary test draw random
        // words.
        if (_selectedWords.List.Count == 0) return null;
        return _selectedWords.List.ToArray();
    }

}
