/*
 * Helpers for example sentences: they find which prefecture a sentence belongs to, pick a random
 * sentence for a dictionary entry, and find the word in a sentence that relates to an entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Japanese;
using Tools;

public static class ExempleSentenceExtensions
{
    public static int GetPrefectureForSentence(
        this ExempleSentence exempleSentence,
        Dictionary<string,DictionaryEntry> wordDictionary,
        List<LessonData> lessons)
    {
        var prefecture = -1;

        // A sentence unlocked by default takes the prefecture of its main word, and the dictionary
        // indexer throws KeyNotFoundException if MainWordKey is absent. Any other sentence takes
        // the prefecture of the first lesson whose Key equals Unlock.
        if (exempleSentence.IsUnlockedByDefault)
        {
            prefecture = wordDictionary[exempleSentence.MainWordKey].Prefecture;
        }
        else
        {
            prefecture = lessons.FirstOrDefault(l => l.Key == exempleSentence.Unlock).Prefecture;
        }

        return prefecture;
    }

    public static ExempleSentence PickOneExempleSentence(
        this IEnumerable<ExempleSentence> exempleSentences,
        DictionaryEntry entry,
        bool pickOnlyMain = false)
    {
        if (pickOnlyMain)
        {
            return exempleSentences
                .Where(s => s.IsMain(entry.Key))
                .PickOneRandomElement();
        }

        // Without pickOnlyMain, the candidates are sentences that contain the entry's key and have
        // at least two non-punctuation blocks.
        return exempleSentences
                .Where(s =>
                    s.AllDictionaryEntryKeys.Contains(entry.Key) &&
                    s.Sentence.GetBlocks().Count(b => !b.IsPunctuation()) >= 2
                )
                .PickOneRandomElement();
    }

    public static IJapaneseWordWithMeaning ExtractWordFromSentence(this ExempleSentence exempleSentence, DictionaryEntry entry, JapaneseWordsDictionaries dictionaries)
    {
        // A null entry returns null and no lookup is made.
        if (entry == null)
            return null;

        return exempleSentence.ExtractWordFromSentenceFromKey(entry.Key, dictionaries);
    }

    public static IJapaneseWordWithMeaning ExtractWordFromSentenceFromKey(this ExempleSentence exempleSentence, string entryKey, JapaneseWordsDictionaries dictionaries)
    {
        return exempleSentence.Sentence.FindFirstWordRelatedToEntryKey(entryKey, dictionaries);
    }
}
