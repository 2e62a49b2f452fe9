/*
 * Saved asset counting completed focus tests per kind. FocusTestCompleted bumps the matching
 * counter, notifies subscribers and saves. Load and ToSerializableData map the counters to and
 * from a four-field serializable object, and ClearContent resets them to zero.
 */
using System;
using SaveSystem;
using UniRx;
using UnityEngine;

/// <summary>
/// Contains data about completed focus tests
/// </summary>
[CreateAssetMenu(menuName = "Scriptables/Save/Focus Test")]
public class FocusTestSavedDataHolder : JsonBasedSaveData<SerializableFocusTestSavedData>
{

    private int _grammarCount;
    private int _conjugationCount;
    private int _kanjiCount;
    private int _vocabularyCount;

    private readonly Subject<LanguageTest> _onFocusTestDone = new();

    /// <summary>
    /// Sum of all four counters; 2 grammar and 3 kanji tests give 5.
    /// </summary>
    public int TotalFocusTestCount => _grammarCount + _conjugationCount + _kanjiCount + _vocabularyCount;
    public IObservable<LanguageTest> OnFocusTestDone => _onFocusTestDone;
    
    /// <summary>
    /// Indicates that a focus test has been performed
    /// </summary>
    /// <param name="languageTest">
    /// The test that is ended
    /// </param>
    public void FocusTestCompleted(LanguageTest languageTest)
    {
        // The first matching kind wins, checked in the order kanji, grammar, conjugation,
        // vocabulary. Any other test returns early, with no event and no save.
        if (languageTest.IsKanjiFocusTest())
            _kanjiCount++;
        else if (languageTest.IsGrammarFocusTest())
            _grammarCount++;
        else if (languageTest.IsConjugationFocusTest())
            _conjugationCount++;
        else if (languageTest.IsVocabularyFocusTest())
            _vocabularyCount++;
        else return;

        // Subscribers are notified before the save, so they already see the updated counters in
        // memory.
        _onFocusTestDone.OnNext(languageTest);
        Save();
    }

    public override void Load(SerializableFocusTestSavedData data)
    {
        // Missing save data resets every counter to zero.
        if (data == null)
        {
            ClearContent();
            return;
        }

        _grammarCount = data.G;
        _conjugationCount = data.C;
        _kanjiCount = data.K;
        _vocabularyCount = data.V;
    }

    protected override SerializableFocusTestSavedData ToSerializableData()
    {
        return new SerializableFocusTestSavedData
        {
            G = _grammarCount,
            C = _conjugationCount,
            K = _kanjiCount,
            V = _vocabularyCount,
        };
    }

    protected override void ClearContent()
    {
        _grammarCount = 0;
        _conjugationCount = 0;
        _kanjiCount = 0;
        _vocabularyCount = 0;
    }

}
