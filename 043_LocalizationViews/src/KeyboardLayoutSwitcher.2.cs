/*
 * Shows the AZERTY keyboard when the current language is the assigned French language, and the
 * default keyboard otherwise.
 */
using UnityEngine;

namespace Localization.Views
{
    public class KeyboardLayoutSwitcher : MonoBehaviour
    {
        [SerializeField] private Language _french;
        [SerializeField] private LanguageVariable _currentLanguage;

        [SerializeField] private GameObject _defaultKeyboard;
        [SerializeField] private GameObject _azertyKeyboard;

        private void OnEnable()
        {
            RefreshView();
        }

        private void RefreshView()
        {
            // The language is checked only in OnEnable, so a change made while the object is
            // active shows after it is next enabled.
            bool isFrench = _currentLanguage.Value == _french;
            _azertyKeyboard.SetActive(isFrench);
            _defaultKeyboard.SetActive(!isFrench);
        }
    }
}
