/*
 * Keyed data asset describing a conjugable entry type: a localized name, related word tags, and a
 * linked conjugable dictionary.
 */
using Tools;
using Tools.Interfaces;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Conjugation/Conjugation Entry Type Data")]
public class ConjugableEntryType : ScriptableObject, IKey
{
    [SerializeField] private string _key;
    [SerializeField] private GameText _name;
    [SerializeField] private WordTagData[] _relatedTags;
    [SerializeField] private ConjugableDictionaryVariable _conjugatedDictionary;

    public WordTagData[] WordTags => _relatedTags;
    public string Name => _name;
    /// <summary>
    /// Both forwarded properties read the linked dictionary asset, so _conjugatedDictionary has to
    /// be assigned before they are accessed.
    /// </summary>
    public char DictionaryTag => _conjugatedDictionary.DictionaryTag;
    public string AudioFolder => _conjugatedDictionary.AudioFolder;
    
    public string Key => _key;
}
