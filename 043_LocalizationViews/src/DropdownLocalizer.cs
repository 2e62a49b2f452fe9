/*
 * Treats the option texts a TMP dropdown starts with as localization keys. It rewrites each option
 * with its translation at Start and after every language change, then refreshes the shown caption.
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

        private readonly List<string> _defaultKeys = new List<string>();

        private void Awake()
        {
            _dropdown = GetComponent<TMP_Dropdown>();

            // Keys must be saved before any translation, because TranslateContent overwrites the
            // option texts and every later lookup reads the saved keys rather than the current
            // texts.
            SaveInitKeys();
            LanguageOptions.Instance.OnLanguageChanged.Subscribe(_ => OnDictionaryChanged()).AddTo(gameObject);
        }

        private void SaveInitKeys()
        {
            foreach (var option in _dropdown.options)
            {
                _defaultKeys.Add(option.text);
            }
        }

        private void Start()
        {
            TranslateContent();
        }

        private void OnDictionaryChanged()
        {
            TranslateContent();
        }

        private void TranslateContent()
        {
            for (var i = 0; i < _dropdown.options.Count; i++)
            {
                // Lookup goes by position: option i is translated with the i-th saved key, which
                // relies on the options keeping their order.
                _dropdown.options[i].text = (string)new LocalizedString(_defaultKeys[i]);
            }
            _dropdown.RefreshShownValue();
        }
    }
}
