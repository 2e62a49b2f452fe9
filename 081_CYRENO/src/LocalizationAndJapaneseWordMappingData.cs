/*
 * Lets the player see Japanese words in place of normal localized text once they have discovered
 * them. When the asset is enabled, the serialized mapping array is indexed into a dictionary by
 * localized key. A lookup returns the localization data's text for keys that are not mapped or
 * whose Japanese word is still undiscovered.
 */
using System.Collections.Generic;
using Tools;
using Tools.Interfaces;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Mapping Localization and Japanese Words")]
public class LocalizationAndJapaneseWordMappingData : ScriptableObject
{
    [SerializeField] private GameTextDictionaryVariable _localizationData;
    [SerializeField] private JapaneseWordDictionary _japaneseDictionary;
    [SerializeField] private WordsSavedDataHolder _wordsSaveData;

    [SerializeField] private MappingData[] _keys;
    
    
    private readonly Dictionary<string, MappingData> _dictionary = new();

    private void OnEnable()
    {
        GenerateDictionary();
    }

    private void GenerateDictionary()
    {
        _dictionary.Clear();
        foreach (var data in _keys)
        {
            // Assigning through the indexer means a duplicate LocalizedKey keeps the last array
            // entry instead of throwing.
            _dictionary[data.LocalizedKey] = data;
        }
    }

    public IGameText GetTextFromLocalizationKey(string localizationKey)
    {
        if (!_dictionary.ContainsKey(localizationKey))
        {
            return _localizationData.GetText(localizationKey);
        }
        var data = _dictionary[localizationKey];
        if (_wordsSaveData.IsDiscovered(data.JapaneseWordKey))
        {
            // For a discovered word, an enabled override text takes precedence over the Japanese
            // dictionary's entry.
            if (data.OverrideText.Enabled)
            {
                return data.OverrideText.Value;
            }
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
