/*
 * An asset list of all word tags, searched by key.
 */
using System.Linq;
using Tools;
using UnityEngine;


[CreateAssetMenu(menuName = "Scriptables/Dictionary/Word Tag List")]
public class WordTagDataList : StaticDataHolder<WordTagData[]>
{
    public WordTagData Get(string key)
    {
        // Returns the first tag whose key is equal to the given key, or null when none matches.
        return Value.FirstOrDefault(t => t.Key == key);
    }
}
