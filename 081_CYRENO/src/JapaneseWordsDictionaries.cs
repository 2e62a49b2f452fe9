/*
 * ScriptableObject that resolves a Japanese word from a key and a one-character tag across
 * serialized dictionaries. Conjugated verbs and adjectives match by their own configured tags, 'w'
 * goes to the word dictionary and 'n' goes to the name dictionary.
 */
using Japanese;
using Tools;
using Tools.Interfaces;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/JapaneseWordsDictionaries")]
public class JapaneseWordsDictionaries : ScriptableObject
{
    [SerializeField]
    private JapaneseWordDictionary _wordDictionary;
    [SerializeField]
    private GameTextDictionaryVariable _nameDictionary;
    [SerializeField]
    private ConjugatedEntriesDictionaryVariable _conjugatedVerbs;
    [SerializeField]
    private ConjugatedEntriesDictionaryVariable _conjugatedAdjectives;
    
    public IJapaneseWordWithMeaning Get(string key, char tag)
    {
        // The conjugated dictionaries' tags are compared first, so a conjugated dictionary
        // configured with 'w' or 'n' takes precedence over the switch below.
        if (tag == _conjugatedVerbs.DictionaryTag)
        {
            return _conjugatedVerbs.Get(key);
        }

        if (tag == _conjugatedAdjectives.DictionaryTag)
        {
            return _conjugatedAdjectives.Get(key);
        }
        
        return tag switch
        {
                'w' => _wordDictionary.Get(key),
                'n' => _nameDictionary.Get<IJapaneseWordWithMeaning>(key),
                _   => null
        };
    }

    public DictionaryEntry GetDictionaryEntry(string key)
    {
        // Direct cast: a non-null result that is not a DictionaryEntry throws
        // InvalidCastException, while a null result stays null.
        return (DictionaryEntry)Get(key, 'w');
    }
}
