/*
 * Dictionary asset for conjugable words. It adds a one-character tag and an audio resource folder,
 * and returns entries typed as ConjugationDataEntry through the base generic Get.
 */
using Ralvizo.Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Dictionary/Conjugable Dictionary Variable")]
public class ConjugableDictionaryVariable : DictionaryDataVariable
{
    [SerializeField] private char _dictionaryTag;
    [SerializeField] private string _audioResourcesFolder;

    public string AudioFolder => _audioResourcesFolder;
    public char DictionaryTag => _dictionaryTag;

    public ConjugationDataEntry Get(string key) => base.Get<ConjugationDataEntry>(key);
}
