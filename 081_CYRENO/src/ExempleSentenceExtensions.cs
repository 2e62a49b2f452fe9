/*
 * Helpers that relate example sentences to dictionary entries and lessons. They find which
 * prefecture a sentence belongs to, pick a random sentence for an entry, and find the word in a
 * sentence that belongs to an entry.
 */
using Japanese;
using System.Collections.Generic;
using System.Linq;
using Tools;

public static class ExempleSentenceExtensions
{
    public static int GetPrefectureForSentence(
     this ExempleSentence exempleSentence,
     Dictionary<string, DictionaryEntry> wordDictionary,
     List<LessonData> lessons)
    {
        // A default-unlocked sentence takes the prefecture of its main word, which must be a key
        // of wordDictionary. Otherwise it takes the prefecture of the lesson whose Key equals the
        // sentence's Unlock value.
        if (exempleSentence.IsUnlockedByDefault)
        {
            return wordDictionary[exempleSentence.MainWordKey].Prefecture;
        }
        else
        {
            return lessons
            .FirstOrDefault(l => l.Key == exempleSentence.Unlock)
            .Prefecture;
        }
    }

    public static ExempleSentence PickOneExempleSentence(
    this IEnumerable<ExempleSentence> exempleSentences,
    DictionaryEntry entry,
    bool pickOnlyMain = false)
    {
        // Main-only mode keeps sentences where IsMain holds for the entry, so only
        // default-unlocked sentences qualify.
        if (pickOnlyMain)
        {
            return exempleSentences
                .Where(s => s.IsMain(entry.Key))
                .PickOneRandomElement();
        }
        // Otherwise any sentence containing the entry qualifies if it has at least two
        // non-punctuation blocks, so a lone word with a period is skipped.
        return exempleSentences
                .Where(s => s.AllDictionaryEntryKeys.Contains(entry.Key))
                .Where(s => s.Sentence.GetBlocks().Count(b => !b.IsPunctuation()) >= 2)
                .PickOneRandomElement();
    }

    public static IJapaneseWordWithMeaning ExtractWordFromSentence(
    this ExempleSentence exempleSentence,
    DictionaryEntry entry,
    JapaneseWordsDictionaries dictionaries)
    {
        // A null entry yields null instead of a search.
        if (entry == null)
        {
            return null;
        }
        return exempleSentence.ExtractWordFromSentenceFromKey(entry.Key, dictionaries);
    }

    public static IJapaneseWordWithMeaning ExtractWordFromSentenceFromKey(this ExempleSentence exempleSentence, string entryKey, JapaneseWordsDictionaries dictionaries)
    {
        return exempleSentence.Sentence.FindFirstWordRelatedToEntryKey(entryKey, dictionaries);
    }
}
