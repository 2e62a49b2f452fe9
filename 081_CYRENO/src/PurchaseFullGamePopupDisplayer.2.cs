/*
 * Triggerable that opens a full-game promotion popup built from one blueprint. On builds where
 * Utils.IsItchioBuild is true, its text and confirm button lead to an external website. Otherwise,
 * the confirm button opens the current platform's store page for the full-game app. Both variants
 * share the character image and a cancel button labelled with the later text. Each confirm action
 * logs its own analytics event before leaving for the external page.
 */
using Analytics;
using Popups;
using Tools;
using UnityEngine;

public class PurchaseFullGamePopupDisplayer : MonoBehaviour, ITriggerable
{
    [SerializeField] private bool _onlyOnce;
    [SerializeField] private GameAppData _fullGameApp;
    [Header("Popup")]
    [SerializeField] private PopupBlueprint _blueprint;
    [SerializeField] private Sprite _character;
    [SerializeField] private GameText _text;
    [SerializeField] private GameText _steamVersionText;
    [SerializeField] private GameText _mobileRedirectionButtonText;
    [SerializeField] private GameText _steamVersionRedictionButtonText;
    [SerializeField] private GameText _laterText;

    public bool HasNoEffect()
    {
        return ShouldNotShow();
    }
    
    private bool ShouldNotShow()
    {
        return false;
    }
    
    public void Trigger(GameObject source)
    {
        if (_onlyOnce && ShouldNotShow()) return;
        // The website variant is chosen before the mobile one, so only builds outside
        // Utils.IsItchioBuild reach the store-page popup.
        if (IsFullGameNotAvailable())
        {
            DisplayWebsiteRedirectionPopup();
            return;
        }
        DisplayMobilePopup();
    }

    private bool IsFullGameNotAvailable()
    {
        return Utils.IsItchioBuild();
    }

    private void DisplayMobilePopup()
    {
        // The fluent builder sets the image, description, button texts and confirm action, and
        // Show comes last.
        MonoSingleton<PopupManager>.Instance.Create(_blueprint)
           .SetImage(_character)
           .SetDescription(_text)
           .SetConfirmationButtonText(_mobileRedirectionButtonText)
           .SetConfirmAction(OpenAppStorePage)
           .SetCancelButtonText(_laterText)
           .Show();
    }
    
    private void DisplayWebsiteRedirectionPopup()
    {
        MonoSingleton<PopupManager>.Instance.Create(_blueprint)
           .SetImage(_character)
           .SetDescription(_steamVersionText)
           .SetConfirmationButtonText(_steamVersionRedictionButtonText)
           .SetConfirmAction(OpenWagotabiWebsitePage)
           .SetCancelButtonText(_laterText)
           .Show();
    }
    
    private void OpenAppStorePage()
    {
        // Logs fullGameFromPopup on the current analytics platform, then lets the app data open
        // the store page matching the running platform.
        AnalyticsManager
           .CurrentPlatform
           .LogEvent("fullGameFromPopup");
        _fullGameApp.OpenCurrentPlatformStorePage();
    }
    
    /// <summary>
    /// Logs its analytics event, then opens the fixed website address in the system browser through
    /// Application.OpenURL.
    /// </summary>
    private void OpenWagotabiWebsitePage()
    {
        AnalyticsManager
           .CurrentPlatform
           .LogEvent("wagotabiWebsiteFromPopup");
        Application.OpenURL("https://www.language-journey.example/");
    }
}
