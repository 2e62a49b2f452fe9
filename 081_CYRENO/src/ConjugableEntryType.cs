/*
 * Asset describing a conjugable word type by key, localized name and related word tags. Its
 * dictionary tag and audio folder are read through from the linked dictionary asset, which must be
 * assigned.
 */
using Ralvizo.Localization;
using Ralvizo.Tools;
using Ralvizo.Tools.Interfaces;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Conjugation/Conjugation Entry Type Data")]
public class ConjugableEntryType : ScriptableObject, IKey
{
    /// <summary>
    /// ConjugableEntryTypeConstants compares this against "verb", "iAdj" and "naAdj".
    /// </summary>
    [SerializeField] private string _key;
    [SerializeField] private GameText _name;

    [SerializeField] private WordTagData[] _relatedTags;

    [SerializeField] private ConjugableDictionaryVariable _conjugatedDictionary;

    public WordTagData[] WordTags => _relatedTags;
    public string Name => _name;
    public char DictionaryTag => _conjugatedDictionary.DictionaryTag;
    public string AudioFolder => _conjugatedDictionary.AudioFolder;
    public string Key => _key;
}
