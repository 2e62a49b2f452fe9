/*
 * Chooses display text for localization keys: a key listed in _keys resolves to its Japanese word
 * once that word is discovered, using the override text when enabled and the dictionary text
 * otherwise, and every other case falls back to the localization table. The lookup map is rebuilt
 * from the serialized array in OnEnable.
 */
using System.Collections.Generic;
using Tools;
using Tools.Interfaces;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Mapping Localization and Japanese Words")]
public class LocalizationAndJapaneseWordMappingData : ScriptableObject
{
    private readonly Dictionary<string, MappingData> _dictionary = new Dictionary<string, MappingData>();

    [SerializeField] private GameTextDictionaryVariable _localizationData;
    [SerializeField] private JapaneseWordDictionary _japaneseDictionary;
    [SerializeField] private WordsSavedDataHolder _wordsSaveData;
    /// <summary>
    /// Read only by GenerateDictionary, so runtime edits take effect after the map is rebuilt.
    /// </summary>
    [SerializeField] private MappingData[] _keys;

    private void OnEnable()
    {
        GenerateDictionary();
    }

    /// <summary>
    /// Later entries with the same LocalizedKey replace earlier ones.
    /// </summary>
    private void GenerateDictionary()
    {
        _dictionary.Clear();
        
        foreach (var entry in _keys)
        {
            _dictionary[entry.LocalizedKey] = entry;
        }
    }

    public IGameText GetTextFromLocalizationKey(string localizationKey)
    {
        if (!_dictionary.ContainsKey(localizationKey)) { return _localizationData.GetText(localizationKey);}
        
        var data = _dictionary[localizationKey];
        if (_wordsSaveData.IsDiscovered(data.JapaneseWordKey))
        {
            if (data.OverrideText.Enabled) return data.OverrideText.Value;
            return _japaneseDictionary.GetText(data.JapaneseWordKey);
        }

        return _localizationData.GetText(localizationKey);
    }

    [System.Serializable]
    private class MappingData
    {
        public string LocalizedKey;
        public string JapaneseWordKey;
        public Optional<GameText> OverrideText;
    }
}
