/*
 * Holds six persisted accessibility toggles in one lazily created shared instance. Creating it
 * builds each option, and each option registers itself with OptionsManager under its key.
 */
namespace Tools {
public class AccessibilityOptions
{
    private static AccessibilityOptions _instance;
    public static AccessibilityOptions Instance => _instance ?? (_instance = new());

    public readonly BoolOption LeftHandedMode = new("leftHanded", false);
    public readonly BoolOption ScreenShakeDisabled = new("screenShake", false);
    public readonly BoolOption HearingImpairedMode = new("hearingImpaired", false);
    /// <summary>
    /// Defaults to true. GamePauserOnUnfocus reads it when the window loses focus.
    /// </summary>
    public readonly BoolOption PauseOnUnFocus = new("pauseOnUnFocus", true);
    public readonly BoolOption DisableFlickeringEffects = new("disableFlickeringEffects", false);
    public readonly BoolOption ColorBlind = new("colorBlind", false);
}
}
