/*
 * Lazily builds a lookup from conjugated form key to ConjugatedEntry, drawn from the Japanese word
 * dictionary. It keeps only words whose conjugable entry carries the same tag as the linked
 * conjugable dictionary. The lookup is built on first access and rebuilt on the first access after
 * MarkAsDirty.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Dictionary/Conjugated Entries Variable")]
public sealed class ConjugatedEntriesDictionaryVariable : ScriptableObject
{
    [SerializeField] private ConjugableDictionaryVariable _conjugableDictionaryVariable;
    [SerializeField] private JapaneseWordDictionary _japaneseWordDictionary;

    private Dictionary<string, ConjugatedEntry> _dictionary;
    private bool _isDirty;
    
    private Dictionary<string, ConjugatedEntry> Dictionary
    {
        get
        {
            // Rebuilding happens on read, so several MarkAsDirty calls between two reads cost one
            // regeneration.
            if (_dictionary is null || _isDirty)
            {
                _dictionary = GenerateFromSource();
                _isDirty = false;
            }

            return _dictionary;
        }
    }

    public char DictionaryTag => _conjugableDictionaryVariable.DictionaryTag;

    public void MarkAsDirty()
    {
        _isDirty = true;
    }
    
    public ConjugatedEntry Get(string key)
    {
        // An unknown key returns null instead of throwing.
        return Dictionary.TryGetValue(key, out var entry) ? entry : null;
    }

    public IEnumerable<ConjugatedEntry> Values => Dictionary.Values;

    private Dictionary<string, ConjugatedEntry> GenerateFromSource()
    {
        var dictionary = new Dictionary<string, ConjugatedEntry>();
        foreach (var entry in _japaneseWordDictionary.GetValues())
        {
            // Only base words that still have conjugations and share this dictionary's tag add
            // their tables of forms.
            if (!entry.HasConjugation() || entry.IsAlreadyConjugated || entry.ConjugableEntry.DictionaryTag != DictionaryTag)
                continue;

            foreach (var conjugatedDictEntry in entry.ConjugableEntry.ConjugatedFormsDict)
            {
                var forms = conjugatedDictEntry.Value;
                // Indexed assignment lets a later form with the same key overwrite an earlier one,
                // where Add would throw.
                dictionary[forms.Key] = forms;
            }
        }

        return dictionary;
    }
}
