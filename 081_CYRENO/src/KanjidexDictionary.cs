/*
 * Lets callers look up a kanji entry by character, using that character as a one-letter string
 * key.
 */
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Kanji/Kanjidex Dictionary")]
public class KanjidexDictionary : DictionaryVariable<string, KanjiEntry>
{
    public KanjiEntry Get(char kanji)
    {
        return Get(kanji.ToString());
    }
}
