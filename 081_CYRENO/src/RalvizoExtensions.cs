/*
 * Extension helpers over dictionary entries. They find an entry by word or by its ordered word
 * parts, collect distinct non-kana characters, filter entries by prefecture and group, and strip
 * bracketed hash tags from strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Japanese;
public static class RalvizoExtensions
{
    /// <summary>
    /// First entry whose Word equals the string under ==; null if none.
    /// </summary>
    public static IJapaneseWordWithMeaning GetEntryFromWord(this IEnumerable<IJapaneseWordWithMeaning> entries, string word)
    {
        return entries.FirstOrDefault(w => w.Word == word);
    }
    /// <summary>
    /// Returns the entry if all words are presents and in the right order
    /// </summary>
    public static IJapaneseWordWithMeaning GetWord(this IEnumerable<IJapaneseWordWithMeaning> entries, string[] wordElements)
    {
        // Null and empty inputs both give null before any entry is examined.
        var nWords = wordElements?.Length ?? 0;
        if (nWords == 0)
        {
            return null;
        }

        return entries.Where(w =>
        {
            // Only DictionaryEntry items can match; each related word must match the element at
            // the same index, and counts must be equal.
            if (w is DictionaryEntry dEntry)
            {
                var dEntryWords = dEntry.RelatedWords;
                if (dEntryWords == null || dEntryWords.Length != nWords)
                {
                    return false;
                }

                for (int i = 0; i < nWords; i++)
                {
                    if (!dEntryWords[i].IsEqualTo(wordElements[i]))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }).FirstOrDefault();
    }
    /// <summary>
    /// Returns distinct characters in first-seen order, skipping proper nouns and, by default,
    /// entries outside lessons.
    /// </summary>
    public static string[] GetUniqueKanjis(this Dictionary<string, DictionaryEntry> dictionary, bool onlyLessonsWord = true)
    {
        var composition = new List<string>();
        foreach (var entry in dictionary.Values)
        {
            if (!entry.IsProperNoun() && entry.Word.HasKanji)
            {
                if (!onlyLessonsWord || !entry.IsNotInLesson)
                {
                    var word = entry.Word.Word;
                    for (int i = 0; i < word.Length; i++)
                    {
                        var c = word[i];
                        // Any character that IsKana rejects is collected, so anything besides
                        // kanji that IsKana rejects would be included too.
                        if (!c.IsKana())
                        {
                            var kanjiStr = c.ToString();
                            // Linear search in a list; keeps order but costs more for large
                            // dictionaries.
                            if (!composition.Contains(kanjiStr))
                            {
                                composition.Add(kanjiStr);
                            }
                        }
                    }
                }
            }
        }
        return composition.ToArray();
    }
    public static DictionaryEntry[] GetAllWordsFromPrefecture(this IEnumerable<DictionaryEntry> entries, int prefecture, int group)
    {
        return entries.Where(entry => entry.Prefecture == prefecture && entry.Group == group).ToArray();
    }
    /// <summary>
    /// Null or empty groups means every group in the prefecture.
    /// </summary>
    public static DictionaryEntry[] GetAllWordsFromPrefecture(this IEnumerable<DictionaryEntry> entries, int prefecture, int[] groups = null)
    {
        var nGroups = groups?.Length ?? 0;
        return entries.Where(entry => entry.Prefecture == prefecture && (nGroups == 0 || groups.Contains(entry.Group))).ToArray();
    }
    /// <summary>
    /// With maxPrefecture 2 and maxGroup 1: prefecture 1 group 5 is kept, prefecture 2 group 1 is
    /// kept, and prefecture 2 group 2 is dropped. Proper nouns are dropped unless includeProperNoun
    /// is set.
    /// </summary>
    public static DictionaryEntry[] GetAllWordsUpToPrefectureAndGroup(this IEnumerable<DictionaryEntry> entries, int maxPrefecture, int maxGroup, bool includeProperNoun = false)
    {
        return entries.Where(entry => ((entry.Prefecture < maxPrefecture) || (entry.Prefecture == maxPrefecture && entry.Group <= maxGroup)) && (includeProperNoun || !entry.IsProperNoun())).ToArray();
    }
    public static string WithoutHashTags(this string str)
    {
        // Removes every "[#...]" made of word characters, e.g. "Hi[#tag_1]!" becomes "Hi!"; "[#
        // x]" stays because of the space.
        return Regex.Replace(str, @"\[#[\d\w]*\]", "");
    }
}
