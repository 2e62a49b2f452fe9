/*
 * Typed access to a dictionary variable whose values are reading entries. It looks them up by key
 * or lists them all.
 */
using Tools;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Kanji/Kanji Reading Dictionary")]
public class KanjiReadingDictionary : DictionaryDataVariable
{
    public KanjiReadingEntry Get(string key)
    {
        return Get<KanjiReadingEntry>(key);
    }

    public IEnumerable<KanjiReadingEntry> GetValues()
    {
        // Cast is lazy, so a value of another type throws only when the enumeration reaches it.
        return Values.Cast<KanjiReadingEntry>();
    }
}
