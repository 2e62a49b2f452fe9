/*
 * Starts feedback for a list of unlocked words and their kanji.
 */
using System.Collections.Generic;

public interface IWordUnlockFeedback
{
    void StartFeedback(List<DictionaryEntry> wordsUnlocked, List<char> kanjiList);
}
