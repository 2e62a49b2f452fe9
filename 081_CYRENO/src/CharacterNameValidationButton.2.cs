/*
 * Button that is enabled only while the input's trimmed text reaches a minimum length, and on
 * click stores that trimmed text as the character name.
 */
using SaveSystem;
using TMPro;
using Tools;
using UITools;
using UnityEngine;
using UnityEngine.Events;

public class CharacterNameValidationButton : BasicButton
{
    [SerializeField] private CharacterNameSavedDataHolder _savedData;
    [SerializeField] private TMP_InputField _inputField;
    [SerializeField] private IntDataHolder _minCharacterNameLength;

    private void OnEnable()
    {
        // Checks the current text once, because the listener added next only reacts to later
        // edits.
        OnValueChanged(_inputField.text);
        _inputField.onValueChanged.AddListener(OnValueChanged);
    }

    private void OnDisable()
    {
        _inputField.onValueChanged.RemoveListener(OnValueChanged);
    }

    private void OnValueChanged(string input)
    {
        // Trimming means a name made only of spaces counts as zero characters.
        Enable(input != null && input.Trim().Length >= _minCharacterNameLength.Value);
    }

    protected override void ClickAction()
    {
        string trimmedName = _inputField.text.Trim();
        _savedData.ChangeName(trimmedName);
    }
}
