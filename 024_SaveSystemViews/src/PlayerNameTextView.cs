/*
 * Sets the text to the saved character name each time the component is enabled.
 */
using TextTools;
using UnityEngine;

namespace SaveSystem.Views
{
    public class PlayerNameTextView : BasicText
    {
        [SerializeField] private CharacterNameSavedDataHolder _characterName;

        private void OnEnable() => SetText(_characterName.CharacterName);
    }
}
