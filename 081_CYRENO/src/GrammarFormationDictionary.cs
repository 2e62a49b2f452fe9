/*
 * Groups the loaded grammar formations by their main word key and reports which formations of an
 * entry are unlocked. The grouping is built on the first query and reused afterwards. A formation
 * is unlocked when it lists no other word keys, or when every other key's word is either
 * discovered or shares the main entry's group and prefecture.
 */
using System.Collections.Generic;
using System.Linq;
using Tools;
using Japanese;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Dictionary/Grammar Formation Dictionary Variable")]
public class GrammarFormationDictionary : DictionaryDataVariable
{
    [SerializeField] private WordsSavedDataHolder _wordSavedData;
    [SerializeField] private JapaneseWordDictionary _wordDictionary;

    private readonly Dictionary<string, List<GrammarFormation>> _formationsMapper = new Dictionary<string, List<GrammarFormation>>();

    private void InitMapping()
    {
        _formationsMapper.Clear();
        foreach (GrammarFormation formation in Values)
        {
            if (!_formationsMapper.ContainsKey(formation.WordKey))
            {
                _formationsMapper[formation.WordKey] = new List<GrammarFormation>();
            }
            _formationsMapper[formation.WordKey].Add(formation);
        }
    }

    public GrammarFormation[] GetUnlockedFormations(DictionaryEntry entry)
    {
        // An empty map is treated as not yet built. If there are no formations at all, the map is
        // rebuilt on every call.
        if (_formationsMapper.Count == 0)
        {
            InitMapping();
        }
        if (entry == null || !_formationsMapper.ContainsKey(entry.Key))
        {
            // Null means no formation exists for this entry's key. An empty array means formations
            // exist but none are unlocked yet.
            return null;
        }
        return _formationsMapper[entry.Key]
            .Where(f => IsFormationElligible(entry, f.OtherWordKeys))
            .ToArray();
    }

    private bool IsFormationElligible(DictionaryEntry mainEntry, string[] otherKeys)
    {
        if (otherKeys.IsNullOrEmpty())
        {
            return true;
        }
        return otherKeys.All(key => IsWordKeyElligible(mainEntry, key));
    }

    private bool IsWordKeyElligible(DictionaryEntry mainEntry,  string wordKey)
    {
        var entry = _wordDictionary.Get(wordKey);
        // Any single other word that fails both tests makes All return false, which keeps the
        // whole formation locked.
        return _wordSavedData.IsDiscovered(entry.Key)
            || (entry.Group == mainEntry.Group && entry.Prefecture == mainEntry.Prefecture);
    }
}
