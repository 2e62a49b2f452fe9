/*
 * When enabled, fills the attached input field with the saved character name; if that name still
 * equals the holder's default, it shows the optional default text or leaves the field empty.
 */
using Tools;
using SaveSystem;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TMP_InputField))]
public class CharacterNameEditionInputInitializer : MonoBehaviour
{
    [SerializeField] private CharacterNameSavedDataHolder _characterName;
    [SerializeField] private Optional<GameText> _defaultName;

    private void OnEnable()
    {
        GetComponent<TMP_InputField>().text = GetInitValue();
    }

    private string GetInitValue()
    {
        if (_characterName.CharacterName == _characterName.DefaultName)
        {
            return _defaultName.Enabled ? (string)_defaultName.Value : "";
        }
        return _characterName.CharacterName;
    }
}
