/*
 * Sets this text to the string localized from its key, optionally stripped of BBCode and then
 * passed through a formatter. The text is retranslated on enable, at start and on every language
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
        [SerializeField] private string _key;
        [SerializeField] private bool _removeBBCode;
        [SerializeField] private Optional<TextFormatter> _formatter;


        void Start()
        {
            // AddTo ties the subscription to the object's lifetime, so it stays active while the
            // object is disabled.
            LanguageOptions.Instance.OnLanguageChanged.Subscribe(_ => { OnDictionaryChanged(); }).AddTo(gameObject);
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
            // An empty or unset key gives an empty string without any lookup.
            string result = string.IsNullOrEmpty(_key) ? "" : (string)new LocalizedString(_key);

            if (_removeBBCode)
            {
                result = result.WithoutBBCode();
            }

            // The formatter runs after BBCode removal, and only when it is both switched on and
            // assigned.
            if (_formatter.Enabled && _formatter.Value != null)
            {
                result = _formatter.Value.ProcessString(result);
            }

            SetText(result);
        }
    }
}
