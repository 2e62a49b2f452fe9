/*
 * Lazily created singleton holding the saved language preferences as options under fixed
 * preference keys: primary language, secondary language and whether the secondary one is in use.
 */
using System;
using Tools;
using UniRx;

namespace Localization
{
    public class LanguageOptions
    {
        private static LanguageOptions _instance;

        public readonly StringOption Language = new StringOption("GameLanguagePref", null);
        public readonly StringOption SecondaryLanguage = new StringOption("SecondaryLanguagePref", null);
        public readonly BoolOption UseSecondaryLanguage = new BoolOption("useSecondaryLanguage", false);

        public static LanguageOptions Instance => _instance ?? (_instance = new LanguageOptions());

        public bool IsUsingSecondaryLanguage => UseSecondaryLanguage.Value;

        /// <summary>
        /// Merges primary and secondary changes, skipping the value current at subscription, and
        /// batches them until end of frame, so changing both in one frame yields one notification.
        /// </summary>
        public IObservable<Unit> OnLanguageChanged =>
            Observable.Merge(Instance.Language.Property.SkipLatestValueOnSubscribe(),
                    Instance.SecondaryLanguage.Property.SkipLatestValueOnSubscribe())
                .BatchFrame(0, FrameCountType.EndOfFrame)
                .AsUnitObservable();
    }
}
