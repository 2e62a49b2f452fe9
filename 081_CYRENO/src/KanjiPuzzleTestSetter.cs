/*
 * Builds a kanji puzzle test from the configured word keys and hands it to the sibling
 * TestDataContainer in Start. Answer candidates combine the single-kanji dictionary entries the
 * player has discovered with the map of unlocked kanjis.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(TestDataContainer))]
public class KanjiPuzzleTestSetter : MonoBehaviour
{
    [SerializeField] private string[] _wordKeys;
    [SerializeField] private JapaneseWordDictionary _dictionary;
    [SerializeField] private WordsSavedDataHolder _wordSaveData;
    void Start()
    {
        GetComponent<TestDataContainer>().SetTest(GenerateTest());
    }

    private WordImageKanjiPuzzleTest GenerateTest()
    {
        DictionaryEntry[] testDictionaryEntries = GetTestedEntries();
        Dictionary<char, KanjiEntry> unlockedKanjis = _wordSaveData.GetUnlockedKanjisDictionary();
        // Set when the unlocked map is empty; the test then uses every kanji and every
        // single-kanji entry, whether discovered or not.
        bool takeEventNotUnlocked = false;
        if (unlockedKanjis.Count == 0)
        {
            // Save file may be corrupt > We don't want to lock the player from the game
            unlockedKanjis = _wordSaveData.GetAllKanjisDictionary();
            takeEventNotUnlocked = true;
        }
        DictionaryEntry[] answerCandidatesDictionaryEntries = GetAnswerCandidates(takeEventNotUnlocked);
        Dictionary<char, KanjiEntry> answerCandidates = unlockedKanjis;
        
        return new WordImageKanjiPuzzleTest(testDictionaryEntries, answerCandidatesDictionaryEntries, answerCandidates);
    }

    private DictionaryEntry[] GetTestedEntries()
    {
        // Keeps the order of _wordKeys, one entry per key, including duplicates.
        return _wordKeys.Select(k => _dictionary.Get(k)).ToArray();
    }

    private DictionaryEntry[] GetAnswerCandidates(bool takeEventNotUnlocked)
    {
        // Example: with three single-kanji entries of which one is discovered, one candidate is
        // returned normally, and three when the flag is set.
        return _dictionary.GetValues<DictionaryEntry>().Where(d => d.Word.IsSingleKanjiWord).Where(
            d => takeEventNotUnlocked || _wordSaveData.IsDiscovered(d.Key)).ToArray();
    }
}
