/*
 * Builds a kanji puzzle test in Start from the serialized word keys and hands it to the sibling
 * test container. Kanji come from the unlocked set, falling back to all kanji when none are
 * unlocked. That same fallback lets the answer candidates include undiscovered words.
 */
using System.Linq;
using Tools;
using UnityEngine;

[RequireComponent(typeof(TestDataContainer))]
public class KanjiPuzzleTestSetter : MonoBehaviour
{
    [SerializeField] string[] _wordKeys;
    [SerializeField] JapaneseWordDictionary _dictionary;

    [SerializeField] WordsSavedDataHolder _wordSaveData;

    void Start()
    {
        GetComponent<TestDataContainer>()
            .SetTest(GenerateTest());
    }

    WordImageKanjiPuzzleTest GenerateTest()
    {
        var entries = GetTestedEntries();
        var kanjis = _wordSaveData.GetUnlockedKanjisDictionary();
        var takeEventNotUnlocked = false;
        if (kanjis.Count == 0)
        {
            kanjis = _wordSaveData.GetAllKanjisDictionary();
            takeEventNotUnlocked = true;
        }
        var answerCandidates = GetAnswerCandidates(takeEventNotUnlocked);
        return new WordImageKanjiPuzzleTest(entries, answerCandidates, kanjis);
    }

    DictionaryEntry[] GetTestedEntries()
    {
        // Keys are looked up in order, so the entries keep the key order.
        return _wordKeys.Select(k => _dictionary.Get(k)).ToArray();
    }

    private DictionaryEntry[] GetAnswerCandidates(bool takeEventNotUnlocked)
    {
        // Candidates are single-kanji entries; when the flag is false, only the discovered ones
        // are kept.
        return ((DictionaryDataVariable)_dictionary).GetValues<DictionaryEntry>()
            .Where(d => d.Word.IsSingleKanjiWord)
            .Where(d => takeEventNotUnlocked || _wordSaveData.IsDiscovered(d.Key))
            .ToArray();
    }
}
