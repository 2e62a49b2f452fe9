/*
 * Keeps one shared language preference and reports its later changes as signals without values.
 */
using System;
using Tools;
using UniRx;

namespace Localization {

    public class LanguageOptions {
        static LanguageOptions _instance;
        public static LanguageOptions Instance => _instance ?? ( _instance = new LanguageOptions () );

        /// <summary>
        /// Skipping the value present at subscription means subscribers hear only subsequent
        /// changes.
        /// </summary>
        public IObservable<Unit> OnLanguageChanged => Instance.Language.Property.SkipLatestValueOnSubscribe ().AsUnitObservable ();

        public readonly StringOption Language = new StringOption ( "GameLanguagePref", null, false );
        public LanguageOptions() {
            
        }
    }
}
