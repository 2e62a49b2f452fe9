/*
 * Fills a text element with the translation of a serialized key, optionally strips BBCode and runs
 * an optional formatter. This is redone at Start, on every OnEnable and after each language
 * change.
 */
using TextTools;
using Tools;
using UniRx;
using UnityEngine;

namespace Localization.Views
{
    internal sealed class TextLocalizer : BasicText
    {
        [SerializeField]
        private string _key;

        [SerializeField]
        private bool _removeBBCode;

        [SerializeField]
        private Optional<TextFormatter> _formatter;

        private void Start()
        {
            // Subscribing in Start rather than OnEnable keeps a single subscription for the
            // object's lifetime, and AddTo disposes it with the GameObject.
            LanguageOptions.Instance.OnLanguageChanged.Subscribe(_ => OnDictionaryChanged()).AddTo(gameObject);
            TranslateContent();
        }

        private void OnDictionaryChanged()
        {
            TranslateContent();
        }

        private void OnEnable()
        {
            TranslateContent();
        }

        private void TranslateContent()
        {
            // A null or empty key gives empty text without any lookup.
            var content = string.IsNullOrEmpty(_key) ? "" : (string)new LocalizedString(_key);

            if (_removeBBCode)
            {
                content = content.WithoutBBCode();
            }
            
            if (_formatter.Enabled && _formatter.Value != null)
            {
                content = _formatter.Value.ProcessString(content);
            }

            SetText(content);
        }
    }
}
