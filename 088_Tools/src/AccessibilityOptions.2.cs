/*
 * Holds six accessibility toggles as BoolOption fields on one shared instance created on first
 * access. Each field pairs a storage key with its default value, and only PauseOnUnFocus defaults
 * to true.
 */
namespace Tools
{
    public class AccessibilityOptions
    {
        private static AccessibilityOptions _instance;
        public static AccessibilityOptions Instance => _instance ??= new AccessibilityOptions();

        public readonly BoolOption LeftHandedMode = new ("leftHanded", false);
        public readonly BoolOption ScreenShakeDisabled = new ("screenShake",false);
        public readonly BoolOption HearingImpairedMode = new ("hearingImpaired",false);
        public readonly BoolOption PauseOnUnFocus = new ("pauseOnUnFocus",true);
        public readonly BoolOption DisableFlickeringEffects = new ("disableFlickeringEffects",false);
        public readonly BoolOption ColorBlind = new ("colorBlind",false);


    }
}
