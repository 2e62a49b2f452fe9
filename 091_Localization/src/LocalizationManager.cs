/*
 * Scene singleton that chooses and saves languages on start, then keeps the language variable
 * assets in step with the saved preferences. Awake first saves a primary language from the device
 * language when none is valid, and likewise a secondary one when secondary support is on. Only
 * then does it subscribe to the preferences, so the immediate first callback sees those saved
 * values. Each preference change flows into a LanguageVariable set through the LanguageList
 * lookup. Every localized dictionary watching that variable is then marked dirty to rebuild.
 */
using System.Linq;
using Tools;
using Tools.Interfaces;
using UnityEngine;
using UniRx;

namespace Localization
{
    public class LocalizationManager : Singleton<LocalizationManager>
    {
        [SerializeField] private GameTextDictionaryVariable _dictionary;
        [SerializeField] private LanguageList _languages;
        [SerializeField] private GameTextDictionaryVariable[] _otherDictionariesToRefresh;

        [SerializeField] private LanguageVariable _currentLanguage;

        [SerializeField, Tooltip("If enabled, will support the two languages system")]
        private Optional<LanguageVariable> _currentSecondaryLanguage;

        public IGameText GetText(string key)
        {
            return _dictionary.GetText(key);
        }

        /// <summary>
        /// Secondary support needs the optional field enabled and holding a variable.
        /// </summary>
        private bool IsSupportingSecondaryLanguage => _currentSecondaryLanguage.Enabled && _currentSecondaryLanguage.Value != null;

        protected override bool Awake()
        {
            // Stops when the base singleton setup reports failure, leaving no subscriptions or
            // defaults.
            if (!base.Awake())
                return false;

            // False so an unknown or disabled saved key returns null and a default is chosen and
            // saved, rather than used silently.
            var savedLanguage = GetSavedLanguage(false);
            if (savedLanguage == null)
                savedLanguage = SetDefaultLanguage();

            if (IsSupportingSecondaryLanguage)
            {
                // Only filled when no valid secondary key is saved, so an existing choice
                // persists.
                if (GetSavedSecondaryLanguage(false) == null)
                    SetDefaultSecondaryLanguage(savedLanguage);
            }

            // The property emits its current value on subscription, so this also runs once
            // immediately with the saved key.
            LanguageOptions.Instance.Language
                .Property
                .Subscribe(language =>
                {
                    RefreshCurrentLanguageVariable(language);

                    if (IsSupportingSecondaryLanguage)
                    {
                        // While no separate secondary language is in use, the secondary mirrors
                        // the primary: switching primary to "fr" also saves "fr" as secondary.
                        if (!LanguageOptions.Instance.IsUsingSecondaryLanguage)
                        {
                            LanguageOptions.Instance.SecondaryLanguage.Value = language;
                            RefreshCurrentSecondaryLanguageVariable(language);
                        }
                    }
                })
                .AddTo(gameObject);

            if (IsSupportingSecondaryLanguage)
            {
                LanguageOptions.Instance.SecondaryLanguage
                    .Property
                    .Subscribe(language =>
                    {
                        RefreshCurrentSecondaryLanguageVariable(language);
                    })
                    .AddTo(gameObject);
            }

            InitDictionaryRefresh();

            return true;
        }

        private void RefreshCurrentLanguageVariable(string language)
        {
            // Resolves the saved key through the language list instead of using the argument, so a
            // key that is unknown or disabled yields the default language.
            _currentLanguage.SetValue(GetSavedLanguage(true));
        }

        private void RefreshCurrentSecondaryLanguageVariable(string language)
        {
            _currentSecondaryLanguage.Value.SetValue(GetSavedSecondaryLanguage(true));
        }
        
        private void InitDictionaryRefresh()
        {
            // The main dictionary is handled last; only dictionaries whose source is localized CSV
            // data are hooked up.
            foreach (var dictionary in _otherDictionariesToRefresh.Append(_dictionary))
            {
                if (dictionary.GetSource() is CSVLocalizedDictionaryData localizedData)
                {
                    // Subscribing emits the current value, so each dictionary is also marked dirty
                    // once at start.
                    localizedData.GetRelatedLanguageVariable()
                        .Property.Subscribe(_ => { dictionary.MarkAsDirty(); })
                        .AddTo(gameObject);
                }
            }
        }

        private Language SetDefaultLanguage()
        {
            // Picks the first enabled, non-beta, non-secondary language related to the device
            // language; with a French device and languages [en, fr], fr is chosen, otherwise the
            // default language.
            var resultLanguage = _languages.Languages
                .FirstOrDefault(l =>
                    l.IsBeta == false &&
                    l.IsRelatedTo(Application.systemLanguage) &&
                    l.HandledAsSecondaryLanguage == false);

            if (resultLanguage == null)
            {
                resultLanguage = _languages.DefaultLanguage;
            }
            
            LanguageOptions.Instance.Language.Value = resultLanguage.Key;
            return resultLanguage;
        }

        private void SetDefaultSecondaryLanguage(Language mainLanguage)
        {
            // Same search among secondary-slot languages; if none matches, the secondary equals
            // the main language and secondary use is turned off.
            var resultLanguage = _languages.Languages
                .FirstOrDefault(l =>
                    l.IsBeta == false &&
                    l.IsRelatedTo(Application.systemLanguage) &&
                    l.HandledAsSecondaryLanguage == true);
            
            bool useSecondaryLanguage = true;
            
            if (resultLanguage == null)
            {
                resultLanguage = mainLanguage;
                useSecondaryLanguage = false;
            }

            LanguageOptions.Instance.SecondaryLanguage.Value = resultLanguage.Key;
            LanguageOptions.Instance.UseSecondaryLanguage.Value = useSecondaryLanguage;
        }

        private Language GetSavedLanguage(bool getDefaultIfNotFound)
        {
            return _languages.GetLanguage(LanguageOptions.Instance.Language.Value, getDefaultIfNotFound);
        }

        private Language GetSavedSecondaryLanguage(bool getDefaultIfNotFound)
        {
            return _languages.GetLanguage(LanguageOptions.Instance.SecondaryLanguage.Value, getDefaultIfNotFound);
        }
    }
}
