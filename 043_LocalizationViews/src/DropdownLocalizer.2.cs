/*
 * Localizes the options of the TMP_Dropdown on the same object. Awake saves the authored option
 * texts as keys and subscribes to language changes, then Start and each later change rebuild every
 * option's text from its saved key.
 */
using System.Collections.Generic;
using TMPro;
using UniRx;
using UnityEngine;

namespace Localization.Views
{
    [RequireComponent(typeof(TMP_Dropdown))]
    public class DropdownLocalizer : MonoBehaviour
    {
        private TMP_Dropdown _dropdown;
        /// <summary>
        /// The keys are kept in option order and are never overwritten, so repeated language
        /// changes never look up text that has already been translated.
        /// </summary>
        private readonly List<string> _defaultKeys = new List<string>();

        private void Awake()
        {
            _dropdown = GetComponent<TMP_Dropdown>();
            SaveInitKeys();

            LanguageOptions.Instance.OnLanguageChanged.Subscribe(_ => { OnDictionaryChanged(); }).AddTo(gameObject);
        }

        private void SaveInitKeys()
        {
            foreach (var option in _dropdown.options)
            {
                _defaultKeys.Add(option.text);
            }
        }

        void Start()
        {
            TranslateContent();
        }

        private void OnDictionaryChanged()
        {
            TranslateContent();
        }

        private void TranslateContent()
        {
            for (int i = 0; i < _dropdown.options.Count; i++)
            {
                _dropdown.options[i].text = (string)new LocalizedString(_defaultKeys[i]);
            }

            // This updates the caption, which otherwise keeps the old text of the selected option.
            _dropdown.RefreshShownValue();
        }
    }
}
