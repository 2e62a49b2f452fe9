/*
 * Dictionary asset of conjugable entries that adds a one-character tag identifying the dictionary
 * and the folder holding its audio resources. Its lookups return entries typed as
 * ConjugationDataEntry.
 */
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Dictionary/Conjugable Dictionary Variable")]
public class ConjugableDictionaryVariable : DictionaryDataVariable
{
    [SerializeField] private char _dictionaryTag;
    [SerializeField] private string _audioResourcesFolder;

    public string AudioFolder => _audioResourcesFolder;
    public char DictionaryTag => _dictionaryTag;

    public ConjugationDataEntry Get(string key)
    {
        return Get<ConjugationDataEntry>(key);
    }
}
