/*
 * Fills the sibling TMP input field with a starting name each time the object is enabled. While
 * the saved name still equals the holder's default name, it shows the configured default text, or
 * blank if none is set.
 */
using SaveSystem;
using TMPro;
using Tools;
using UnityEngine;

[RequireComponent(typeof(TMP_InputField))]
public class CharacterNameEditionInputInitializer : MonoBehaviour
{
    [SerializeField] private CharacterNameSavedDataHolder _characterName;
    [SerializeField] private Optional<GameText> _defaultName;

    private void OnEnable() => GetComponent<TMP_InputField>().text = GetInitValue();

    private string GetInitValue()
    {
        if (_characterName.CharacterName == _characterName.DefaultName) 
            return _defaultName.Enabled ? _defaultName.Value : "";
        
        return _characterName.CharacterName;
    }
}
