/*
 * Shows a popup offering the full game when triggered. On an itch.io build the popup redirects to
 * a website; otherwise it opens the current platform's store page through the full-game app data.
 * Both popups share the blueprint, character image and later text. Each confirm action logs an
 * analytics event before redirecting.
 */
using static Popups.PopupBuilderExtensions;
using Popups;
using UnityEngine.Events;
using UnityEngine;
using Ralvizo.Tools;
using Ralvizo.Analytics;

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

    public bool HasNoEffect() => ShouldNotShow();

    /// <summary>
    /// Always false, so HasNoEffect reports false and the _onlyOnce check in Trigger never returns
    /// early.
    /// </summary>
    private bool ShouldNotShow() => false;

    public void Trigger(GameObject source)
    {
        if (_onlyOnce && ShouldNotShow())
        {
            return;
        }

        // Utils.IsItchioBuild alone decides which popup appears.
        if (IsFullGameNotAvailable())
        {
            DisplayWebsiteRedirectionPopup();
        }
        else
        {
            DisplayMobilePopup();
        }
    }

    private bool IsFullGameNotAvailable() => Utils.IsItchioBuild();

    /// <summary>
    /// Differs from the website popup only in description, confirm text and confirm action.
    /// </summary>
    private void DisplayMobilePopup()
    {
        PopupManager.Instance.Create(_blueprint)
            .SetImage(_character)
            .SetDescription(_text)
            .SetConfirmationButtonText(_mobileRedirectionButtonText)
            .SetConfirmAction(OpenAppStorePage)
            .SetCancelButtonText(_laterText)
            .Show();
    }

    private void DisplayWebsiteRedirectionPopup()
    {
        PopupManager.Instance.Create(_blueprint)
            .SetImage(_character)
            .SetDescription(_steamVersionText)
            .SetConfirmationButtonText(_steamVersionRedictionButtonText)
            .SetConfirmAction(OpenWagotabiWebsitePage)
            .SetCancelButtonText(_laterText)
            .Show();
    }

    private void OpenAppStorePage()
    {
        AnalyticsManager.CurrentPlatform.LogEvent("fullGameFromPopup");
        _fullGameApp.OpenCurrentPlatformStorePage();
    }

    private void OpenWagotabiWebsitePage()
    {
        AnalyticsManager.CurrentPlatform.LogEvent("wagotabiWebsiteFromPopup");
        // Opens a fixed website address through Application.OpenURL.
        Application.OpenURL("https://www.game-site.example/");
    }
}
