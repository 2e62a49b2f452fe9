/*
 * An asset for one word tag: a lookup key plus its display GameText, which is also exposed as a
 * string through IText.
 */
using Tools;
using Tools.Interfaces;
using UnityEngine;


[CreateAssetMenu(menuName = "Scriptables/Dictionary/Word Tag")]
public class WordTagData : ScriptableObject, IText
{
    [SerializeField] private string _key;
    [SerializeField] private GameText _text;
    
    public GameText GameText => _text;
    /// <summary>
    /// Converts the GameText to a string implicitly.
    /// </summary>
    public string Text => _text;
    public string Key => _key;
}
