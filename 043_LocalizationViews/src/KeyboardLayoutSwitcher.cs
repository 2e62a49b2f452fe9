/*
 * Shows the AZERTY keyboard when the current language is the configured French language, and the
 * default keyboard otherwise.
 */
using UnityEngine;

namespace Localization.Views
{
    public class KeyboardLayoutSwitcher : MonoBehaviour
    {
        [SerializeField]
        private Language _french;
        
        [SerializeField]
        private LanguageVariable _currentLanguage;
        
        [SerializeField]
        private GameObject _defaultKeyboard;
        
        [SerializeField]
        private GameObject _azertyKeyboard;

        private void OnEnable()
        {
            RefreshView();
        }

        private void RefreshView()
        {
            // This is checked only in OnEnable, so a language change while the object stays active
            // does not switch keyboards until it is enabled again.
            var isCurrentLanguageFrench = _currentLanguage.Value == _french;

            _azertyKeyboard.SetActive(isCurrentLanguageFrench);
            _defaultKeyboard.SetActive(!isCurrentLanguageFrench);
        }
    }
}
