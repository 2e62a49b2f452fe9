/*
 * A dropdown that picks the main game language, leaving out languages marked as secondary. Options
 * are the display names in list order, so an option index maps back to a language through the
 * filtered array. While enabled, it mirrors the language option, and choosing an option writes
 * that language's key back.
 */
using System.Linq;
using TextTools;
using UniRx;
using UnityEngine;

namespace Localization.Views
{
    public class GameLanguageOptionDropdown : BaseDropdown
    {
        [SerializeField]
        private LanguageList _languages;

        private Language[] _languagesAvailable;

        /// <summary>
        /// Holds the language subscription only while the component is enabled. Assigning a new one
        /// disposes the previous one, and AddTo ties the holder to the GameObject's lifetime.
        /// </summary>
        private readonly SerialDisposable _languageChangeDisposable = new SerialDisposable();

        protected override void Awake()
        {
            base.Awake();
            _languagesAvailable = _languages.Languages.Where(l => !l.HandledAsSecondaryLanguage).ToArray();
            InitDropdownWithValues();

            _languageChangeDisposable.AddTo(gameObject);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            _languageChangeDisposable.Disposable = LanguageOptions.Instance.Language.Property.Subscribe(OnLanguageValueChanged);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            _languageChangeDisposable.Disposable?.Dispose();
        }

        private void InitDropdownWithValues()
        {
            SetOptions(_languagesAvailable.Select(l => l.DisplayName));
            SetDropdownValue(LanguageOptions.Instance.Language.Value);
        }

        private void OnLanguageValueChanged(string languageKey)
        {
            SetDropdownValue(languageKey);
        }

        /// <summary>
        /// Searches the filtered languages for the key and selects its position. If no language
        /// matches, the dropdown value is left unchanged.
        /// </summary>
        private void SetDropdownValue(string languageKey)
        {
            var index = 0;
            foreach (var l in _languagesAvailable)
            {
                if (l.Key == languageKey)
                {
                    SetDropdownValue(index);
                    break;
                }

                index++;
            }
        }

        protected override void OnDropdownValueChanged(int value)
        {
            var language = _languagesAvailable[value];
            LanguageOptions.Instance.Language.Value = language.Key;
        }
    }
}
