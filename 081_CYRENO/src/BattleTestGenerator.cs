/*
 * Builds a BattleTest whenever the parent BattleDataContainer's state becomes Started, and hands
 * it to the TestDataContainer on the same object. The words come from BattleTestGenerationUtils
 * using review deadlines. The supporting word, kanji, kana and example-sentence sets are limited
 * to the battle's prefecture and highest group. The subscription is tied to the GameObject's
 * lifetime.
 */
using System.Linq;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(TestDataContainer))]
public class BattleTestGenerator : MonoBehaviour
{
    [SerializeField]
    private WordsSavedDataHolder _savedWords;
    [SerializeField]
    private LearningWordsSaveDataHolder _wordsDueDate;
    [SerializeField]
    private JapaneseWordDictionary _wordDictionary;
    [SerializeField]
    private ExempleSentencesDictionary _exempleSentences;
    [SerializeField] 
    private JapaneseWordsDictionaries _dictionaries;
    [SerializeField]
    private ConjugationSaveDataHolder _conjugationSavedData;

    private TestDataContainer _testData;

    private void Awake()
    {
        _testData = GetComponent<TestDataContainer>();
    }

    void Start()
    {
        var data = GetComponentInParent<BattleDataContainer>();
        // This is subscribed in Start rather than Awake, so the parent container has already run
        // its own Awake. A new test is built every time the state returns to Started.
        data
            .BattleStateProp
            .Where(state => state == BattleState.Started)
            .Subscribe(_ =>
            {
                PrepareAndSetWordsForBattle(data.BattleData);
            })
            .AddTo(gameObject);
    }

    private void PrepareAndSetWordsForBattle(BattleData battleData)
    {
        // The same set of unlocked conjugation forms is used for word selection and for the test,
        // so a conjugation-only battle never picks words whose forms the test cannot ask about.
        var conjugationForms = _conjugationSavedData.GetUnlockedFormsForTest();
        _testData.SetTest(new BattleTest(
                BattleTestGenerationUtils.GetWordsForBattle(battleData, _wordDictionary, conjugationForms, _wordsDueDate),
                battleData.TestConfig,
                _wordDictionary.GetWordsUpToPrefecture(battleData.Prefecture, battleData.GroupMax, false),
                _savedWords.GetKanjiDictionaryUpToPrefectureAndGroup(battleData.Prefecture, battleData.GroupMax),
                _exempleSentences.GetUnlockedExempleSentences(battleData.Prefecture, battleData.GroupMax),
                _savedWords.GetCharKanaUpToPrefectureAndGroup(battleData.Prefecture, battleData.GroupMax),
                _dictionaries,
                conjugationForms)
        );
    }
}
