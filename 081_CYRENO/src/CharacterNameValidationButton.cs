/*
 * Enables the button only while the linked input field holds a name whose trimmed length reaches
 * the configured minimum, and on click saves the trimmed text through the name holder.
 */
using SaveSystem;
using TMPro;
using Tools;
using UITools;
using UnityEngine;

public class CharacterNameValidationButton : BasicButton
{
    [SerializeField] private CharacterNameSavedDataHolder _savedData;
    [SerializeField] private TMP_InputField _inputField;
    [SerializeField] private IntDataHolder _minCharacterNameLength;

    private void OnEnable()
    {
        // Runs the check once on enable, so the button state matches any text already in the field
        // before a change event arrives.
        OnValueChanged(_inputField.text);
        _inputField.onValueChanged.AddListener(OnValueChanged);
    }

    private void OnDisable() => _inputField.onValueChanged.RemoveListener(OnValueChanged);

    private void OnValueChanged(string input)
    {
        Enable(input is not null
               && input.Trim().Length >= _minCharacterNameLength.Value &&
               input != string.Empty);
    }

    protected override void ClickAction()
    {
        var newName = _inputField.text.Trim();
        _savedData.ChangeName(newName);
    }
}
