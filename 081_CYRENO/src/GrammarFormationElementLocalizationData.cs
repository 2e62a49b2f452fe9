/*
 * Holds one key and its GameText, and replaces each occurrence of the key in brackets, for example
 * [key], in a formation string with that text.
 */
using System;
using TextTools;
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Dictionary/Grammar Formation Element Formatter")]
public class GrammarFormationElementLocalizationData : ScriptableObject
{
    [SerializeField] private string _key;
    [SerializeField] private GameText _text;

    public GameText GameText => _text;
    public string Key => _key;

    public string Format(string originalString)
    {
        return originalString.Replace("[" + _key + "]", _text);
    }
}
