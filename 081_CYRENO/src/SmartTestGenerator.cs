/*
 * Scene component that builds a new smart test on request by passing its serialized save data and
 * dictionaries to SmartTestGenerationUtils, the same path CurrentTestReplayGenerator uses when
 * replaying a smart test.
 */
using UnityEngine;

public class SmartTestGenerator : MonoBehaviour, ILanguageTestGenerator
{
    [SerializeField] private LearningWordsSaveDataHolder _wordsDueDate;
    [SerializeField] private JapaneseWordDictionary _wordDictionary;
    [SerializeField] private WordsSavedDataHolder _wordSavedData;
    [SerializeField] private ExempleSentencesDictionary _exempleSentences;
    [SerializeField] private JapaneseWordsDictionaries _dictionaries;
    [SerializeField] private ConjugationSaveDataHolder _conjugationSavedData;

    public LanguageTest GenerateTest()
    {
        return SmartTestGenerationUtils.GenerateTest(
            _wordSavedData, _dictionaries, _conjugationSavedData, _exempleSentences, _wordsDueDate, _wordDictionary);
    }
}
