using System.Collections.Generic;
using System.Linq;
using Japanese;
using Tools;

public static class JapaneseSentenceExtensions
{
    public static HashSet<string> ExtractDictionaryEntryKeys(this JapaneseSentence japaneseSentence, bool includeFixedBlocked = true)
    {
        return japaneseSentence.GetBlocks()
            .Where(b => includeFixedBlocked || !b.IsFixed())
            .Select(b => b.ExtractDictionaryEntryKeys())
            .Where(s => !s.IsNullOrEmpty())
            .SelectMany(s => s)
            .Distinct()
            .ToHashSet();
    }
    
    /// <summary>
    /// If entry has conjugation, return the block from the sentence is returned, otherwise the entry is returned.
    /// Eg makeu ～う is not the correct word
    /// </summary>
    public static IJapaneseWordWithMeaning ExtractWordFromSentence(this JapaneseSentence japaneseSentence, DictionaryEntry entry, JapaneseWordsDictionaries dictionaries)
    {
        // A conjugating entry is looked up by key in the sentence so its conjugated form is
        // returned; this can be null when no block refers to it.
        if (entry.HasConjugation())
        {
            return japaneseSentence.FindFirstWordRelatedToEntry(entry, dictionaries);
        }
        return entry;
    }

    /// <summary>
    /// Parasite indicator exists ?
    /// </summary>
    /// <returns>True if the indicator exists</returns>
    public static bool HasAnyParasiteBlock(this JapaneseSentence japaneseSentence)
    {
        return japaneseSentence.GetBlocks().Any(b => b.IsParasite());
    }
}
