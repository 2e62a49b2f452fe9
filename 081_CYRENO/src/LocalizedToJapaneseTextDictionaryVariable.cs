/*
 * Resolves text lookups by treating the key as a localization key and returning the mapped
 * Japanese text from the serialized mapping data.
 */
using Tools;
using Tools.Interfaces;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Dictionary/Localized to Japanese Text Dictionary Variable")]
public class LocalizedToJapaneseTextDictionaryVariable : GameTextDictionaryVariable
{
    [SerializeField]
    private LocalizationAndJapaneseWordMappingData _mappingData;
    
    public override IGameText GetText(string key)
    {
        return _mappingData.GetTextFromLocalizationKey(key);
    }
}
