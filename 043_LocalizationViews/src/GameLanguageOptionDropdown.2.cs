/*
 * Keeps a language dropdown and the game's current language in sync in both directions. Awake
 * fills the options with display names from the language list and selects the current language.
 * While the object is enabled, a language change moves the selection, and a pick made by the user
 * writes that language's key back.
 */
using System.Linq;
using TextTools;
using UniRx;
using UnityEngine;

namespace Localization.Views
{
    public class GameLanguageOptionDropdown : BaseDropdown
    {
        [SerializeField] private LanguageList _languages;
        /// <summary>
        /// This holds the subscription made in OnEnable. OnDisable disposes it, and AddTo disposes
        /// it when the object is destroyed.
        /// </summary>
        private readonly SerialDisposable _languageChangeDisposable = new SerialDisposable();

        protected override void Awake()
        {
            base.Awake();

            InitDropdownWithValues();
            _languageChangeDisposable.AddTo(gameObject);
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            _languageChangeDisposable.Disposable =
                LanguageOptions.Instance.Language.Property.Subscribe(OnLanguageValueChanged);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            _languageChangeDisposable.Disposable?.Dispose();
        }

        private void InitDropdownWithValues()
        {
            SetOptions(_languages.Languages.Select(l => l.DisplayName));
            SetDropdownValue(LanguageOptions.Instance.Language.Value);
        }


        private void OnLanguageValueChanged(string languageKey)
        {
            SetDropdownValue(languageKey);
        }

        /// <summary>
        /// This finds the key's position in the list, which matches the option order because the
        /// options were built from the same list. A key that is not found leaves the selection as
        /// it is.
        /// </summary>
        private void SetDropdownValue(string languageKey)
        {
            int index = 0;
            foreach (var language in _languages.Languages)
            {
                if (language.Key == languageKey)
                {
                    SetDropdownValue(index);
                    return;
                }

                index++;
            }
        }

        protected override void OnDropdownValueChanged(int value)
        {
            // The dropdown index can index the list directly for the same reason.
            Language language = _languages.Languages[value];
            LanguageOptions.Instance.Language.Value = language.Key;
        }
    }
}
