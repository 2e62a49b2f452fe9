/*
 * Shows the saved player id when enabled, either alone or, if the optional template is enabled,
 * placed into it at the #VALUE marker, for example "ID: #VALUE" becomes "ID: abc".
 */
using TextTools;
using Tools;
using UnityEngine;

namespace SaveSystem.Views
{
    internal sealed class PlayerIdText : BasicText
    {
        [SerializeField] private PlayerIdSavedData _savedData;
        [SerializeField] private Optional<GameText> _textWithValue;

        private void OnEnable() => SetText(GetText());

        private string GetText()
        {
            var id = _savedData.Id;
                
            if (_textWithValue.Enabled)
                return _textWithValue.Value.Replace("#VALUE", id);
            
            return id;
        }
    }
}
