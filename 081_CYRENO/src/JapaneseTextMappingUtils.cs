/*
 * Builds the ordered list of Japanese words. The list starts with the conjugated verb "わかりました" if
 * present. Next come dictionary entries sorted by key, keeping those already conjugated, without
 * conjugation, or based on an equivalent word. Then the other conjugated verbs sorted by key, all
 * adjectives and all NPC names follow. Finally, entries whose keys appear in the priority list
 * move to the front in that list's order.
 */
using System.Collections.Generic;
using System.Linq;
using Japanese;
using Tools.Interfaces;

public static class JapaneseTextMappingUtils
{
    /// <summary>
    /// Keys moved to the front, in this order, after the whole list is built; keys not found are
    /// skipped.
    /// </summary>
    private static readonly IReadOnlyList<string> PriorityKeys = new[] { "2099ea", "2099z" };

    public static IJapaneseWordWithMeaning[] GetJapaneseWords(
            DictionaryData dictionary, ConjugatedEntriesDictionaryVariable conjugatedVerbs,
            ConjugatedEntriesDictionaryVariable adjectives, NPCNameDictionaryData npcNameDictionary)
    {
        List<IJapaneseWordWithMeaning> japaneseTexts = new List<IJapaneseWordWithMeaning>();
        // Only the first verb with this word is pulled out to lead the list, and the later verb
        // query excludes the word, so no other verb with it appears.
        ConjugatedEntry wakarimasuVerb = conjugatedVerbs.Values.FirstOrDefault(e => e.Word == "わかりました");
        if (wakarimasuVerb != null)
        {
            japaneseTexts.Add(wakarimasuVerb);
        }

        japaneseTexts.AddRange(dictionary.GenerateDictionary<DictionaryEntry>()
                                         .Values.OrderBy(w => w.Key)
                                         .Where(e => e.IsAlreadyConjugated ||
                                                     !e.HasConjugation() ||
                                                     e.IsBasedOnEquivalentWord));
        japaneseTexts.AddRange(conjugatedVerbs.Values.OrderBy(v => v.Key)
                                              .Where(e => e.Word != "わかりました"));
        // Adjectives and NPC names keep their dictionaries' own order, while dictionary entries
        // and verbs are sorted by key.
        japaneseTexts.AddRange(adjectives.Values);
        japaneseTexts.AddRange(npcNameDictionary.GenerateDictionary<NPCNameModel>().Values);
        // The reorder runs last, so priority entries end up ahead of even the leading verb.
        ReorderPriorityIfNeeded(japaneseTexts, PriorityKeys);
        return japaneseTexts.ToArray();
    }

    private static void ReorderPriorityIfNeeded(List<IJapaneseWordWithMeaning> entries, IReadOnlyList<string> priorityKeys)
    {
        if (priorityKeys == null || priorityKeys.Count == 0)
        {
            return;
        }

        // Each found key goes right after the previously promoted one. If only "2099z" exists it
        // lands at 0; if both exist, "2099ea" lands at 0 and "2099z" at 1.
        int insertIndex = 0;
        foreach (string key in priorityKeys)
        {
            // FindIndex returns the first match, so with duplicate keys only the first entry is
            // moved.
            int foundIndex = entries.FindIndex(entry => entry.Key == key);
            if (foundIndex < 0)
            {
                continue;
            }

            IJapaneseWordWithMeaning foundEntry = entries[foundIndex];
            entries.RemoveAt(foundIndex);
            // The removal happens first, so insertIndex counts positions in the shortened list.
            entries.Insert(insertIndex, foundEntry);
            insertIndex++;
        }
    }
}
