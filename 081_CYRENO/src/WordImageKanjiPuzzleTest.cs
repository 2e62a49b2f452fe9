/*
 * Test with one picture question per tested entry, each built from the entry, the entries whose
 * word is one character long and the unlocked kanji. It allows no retries and one attempt, so a
 * first wrong answer leaves zero attempts and marks the test failed.
 */
using System.Collections.Generic;
using System.Linq;

public class WordImageKanjiPuzzleTest : LanguageTest, IFailableTest
{
    public WordImageKanjiPuzzleTest(DictionaryEntry[] testedElements, DictionaryEntry[] all,
        Dictionary<char, KanjiEntry> unlockedKanji) : base(GenerateQuestions(testedElements, all, unlockedKanji), 0)
    {
    }

    public int GetRemainingAttemptNumber()
    {
        return GetTotalAttemptNumber() - GetWrongAnswersCount();
    }

    public int GetTotalAttemptNumber() => 1;

    public bool IsFailed()
    {
        return GetRemainingAttemptNumber() == 0;
    }

    private static TestQuestion[] GenerateQuestions(DictionaryEntry[] testedEntries, DictionaryEntry[] all,
        Dictionary<char, KanjiEntry> unlockedKanji)
    {
        var allFiltered = all.Where(e => e.Word.Word.Length == 1).ToArray();

        var questions =
            testedEntries.Select(t => new WordFromImageMultipleChoiceQuestion(4, t, allFiltered, unlockedKanji))
                .ToArray();
        
        return questions;
    }
}
