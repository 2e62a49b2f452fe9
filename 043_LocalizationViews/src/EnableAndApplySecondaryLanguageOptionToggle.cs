/*
 * A toggle bound to the use-secondary-language option, so its state follows that option. Setting
 * it also sets the secondary language to the configured one when on, or to the main language when
 * off.
 */
using UITools;
using UniRx;
using UnityEngine;

namespace Localization.Views
{
    internal sealed class EnableAndApplySecondaryLanguageOptionToggle : ReactiveToggle
    {
        [SerializeField]
        private Language _secondaryLanguage;

        public override IReadOnlyReactiveProperty<bool> EnableProperty => LanguageOptions.Instance.UseSecondaryLanguage.Property;

        protected override void SetEnabled(bool isEnabled)
        {
            LanguageOptions.Instance.UseSecondaryLanguage.SetValue(isEnabled);
            LanguageOptions.Instance.SecondaryLanguage.SetValue(isEnabled ? _secondaryLanguage.Key : LanguageOptions.Instance.Language.Value);
        }
    }
}
