/*
 * Asset-backed radical dictionary whose Get returns entries already typed as KanjiRadicalEntry.
 */
using UnityEngine;
using Tools;

[CreateAssetMenu(menuName = "Scriptables/Kanji/Kanji Radical Dictionary")]
public class KanjiRadicalDictionary : DictionaryDataVariable
{
    public KanjiRadicalEntry Get(string key)
    {
        return Get<KanjiRadicalEntry>(key);
    }
}
