/*
 * Battle test settings asset. It sets how many words are tested, the starting lives and the
 * multiplier on the total standard duration. It also sets what share of words comes from the
 * battle's prefecture, the background material and filters on grammar, kanji, conjugation and
 * question types. The flags field of allowed question types is expanded into an array on first use
 * and cached until the asset is disabled. Battles never allow retries on a question.
 */
using System;
using System.Linq;
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Battle/Test Config")]
public class BattleTestConfigData : ScriptableObject, IJapaneseTestConfig
{
    [SerializeField, Range(0, 40)]
    private int _wordsMaxTestedNumber = 30;
    [SerializeField] 
    private int _initialLifeNumber = 3;
    [SerializeField, Tooltip("Multiplier to get the total limit duration of the battle, applied after counting all the standard duration for each test question.")]
    private float _durationMultiplier = 2;

    [Header("Words distribution (Remaining words will be chosen randomly among the known words, prioritized by due date desc.)")]
    [Range(0, 1), SerializeField, Tooltip("Pourcentage of words that should be taken from the battle data prefecture")]
    private float _wordsFromPrefecturePrc = 0.33f;

    [SerializeField]
    private Material _backgroundMaterial;
    [Header ("Questions related")]
    [SerializeField] private int _maxParasiteBlocksInSentenceQuestions = 2;
    [SerializeField]
    private bool _allowGrammar = true;

    [SerializeField]
    private bool _onlyKanji;
    [SerializeField]
    private bool _onlyConjugation;
    [SerializeField]
    private TestQuestionType _questionTypes;

    public int WordMaxTestedNumber => _wordsMaxTestedNumber;
    public int InitLife => _initialLifeNumber;
    public float DurationMultiplier => _durationMultiplier;

    /// <summary>
    /// The prefecture share is rounded from the fraction of the maximum, for example 0.33 * 30 =
    /// 9.9, rounded to 10 words.
    /// </summary>
    public int WordsFromCurrentPrefectureCount => Mathf.RoundToInt(_wordsFromPrefecturePrc * _wordsMaxTestedNumber);

    public Material BackgroundMaterial => _backgroundMaterial;

    public bool AllowGrammar => _allowGrammar;

    public bool OnlyKanji => _onlyKanji;

    public bool OnlyConjugation => _onlyConjugation;
    public int MaxParasiteBlockInSentence => _maxParasiteBlocksInSentenceQuestions;

    private void OnDisable()
    {
        _questionTypesArray = null;
    }

    private TestQuestionType[] _questionTypesArray;
    /// <summary>
    /// Keeps each enum value whose bits are all set in _questionTypes. The result is cached, and
    /// the cache is rebuilt when IsNullOrEmpty reports it as null or empty.
    /// </summary>
    public TestQuestionType[] AllowedQuestions
    {
        get
        {
            if (_questionTypesArray.IsNullOrEmpty())
                _questionTypesArray = ((TestQuestionType[])Enum.GetValues(typeof(TestQuestionType)))
                    .Where(t => (_questionTypes & t) == t).ToArray();

            return _questionTypesArray;
        }
    }

    /// <summary>
    /// Battles give no retries, unlike other tests that implement IJapaneseTestConfig.
    /// </summary>
    public int RetryPerQuestion => 0;
}
