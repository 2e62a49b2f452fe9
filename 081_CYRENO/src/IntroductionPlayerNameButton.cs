/*
 * Button offering one predefined player name. Awake resolves the serialized localization key into
 * the child label's text, and clicking saves that same string as the character name.
 */
using Localization;
using SaveSystem;
using TMPro;
using UITools;
using UnityEngine;

public class IntroductionPlayerNameButton : BasicButton
{
    [SerializeField]
    private string _key;

    [SerializeField]
    private CharacterNameSavedDataHolder _saveData;

    private string _name;

    private void Awake()
    {
        TMP_Text text = GetComponentInChildren<TMP_Text>();
        // The LocalizedString is converted to a string here, so the saved name is the text in the
        // language active at Awake.
        _name = new LocalizedString(_key);
        text.text = _name;
    }

    protected override void ClickAction()
    {
        _saveData.ChangeName(_name);
    }
}
