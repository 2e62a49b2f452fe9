/*
 * Data asset grouping related word tags under a localized category name; Name turns the GameText
 * into a string.
 */
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Conjugation/Conjugation Entry Category Data")]
public class ConjugableEntryCategory : ScriptableObject
{
    [SerializeField] private GameText _name;
    [SerializeField] private WordTagData[] _relatedTags;
    
    public WordTagData[] WordTags => _relatedTags;
    public string Name => _name;
}
