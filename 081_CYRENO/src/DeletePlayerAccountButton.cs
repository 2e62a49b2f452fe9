/*
 * Shows a confirmation popup, and only on confirmation asks PlayFab to delete the player's master
 * account. The outcome is reported with a green or red micro message shown for 1.5 seconds. The
 * request is logged to analytics with the player id before the delete call is made.
 */
using SaveSystem;
using PlayFabHelper;
using UniRx;
using UITools;
using MicroMessages;
using Localization;
using Analytics;
using Popups;
using PlayFab.ClientModels;
using Tools;
using UnityEngine;

public class DeletePlayerAccountButton : BasicButton
{
    [Header("Confirmation")]
    [SerializeField] private GameText _confirmationText;
    [SerializeField] private PopupBlueprint _confirmationPopup;
    [SerializeField] private Sprite _warningImage;
    [SerializeField] [Tooltip("Optional")] private GameSound _deleteSound;
    
    [SerializeField] private PlayFabCredentialSaveDataHolder _playerCredentialData;

    [Header("Micro Message")] 
    [SerializeField] private MicroMessageBlueprint _microMessage;
    [SerializeField] private GameText _successText;
    [SerializeField] private GameText _errorText;


    protected override void ClickAction()
    {
        PopupManager.Instance
            .Create(_confirmationPopup)
            .SetDescription(_confirmationText)
            .SetImage(_warningImage)
            .SetConfirmationButtonText(new LocalizedString("Basic/Yes"))
            .SetCancelButtonText(new LocalizedString("Basic/Cancel"))
            .SetConfirmAction(() => DeletePlayerAccount())
            .Show();
    }

    private void DeletePlayerAccount()
    {
        AnalyticsManager.CurrentPlatform.LogEvent("AskAccountDeletion", PlayFabManager.Instance.PlayerId);
        // The subscription is tied to this GameObject, so a result that arrives after the object
        // is destroyed is not handled.
        PlayFabManager.Instance.DeleteMasterPlayerObservable().Subscribe(OnSuccess, OnError).AddTo(gameObject);
    }

    private void OnSuccess(ExecuteCloudScriptResult result)
    {
        // A null result counts as nothing to report: credentials are kept, and no sound or message
        // is played.
        if (result == null) return;
        
        // Stored email and password are cleared only after a non-null success result, and before
        // the success feedback is given.
        _playerCredentialData.ResetEmailAndPassword();
        Singleton<UIButtonSoundPlayer>.Instance.PlaySound(_deleteSound);
        
        MicroMessageManager.Instance
            .Create(_microMessage)
            .SetTextColor(Color.green)
            .SetText(_successText)
            .Show(1.5f);
    }
    
    private void OnError(System.Exception exception)
    {
        MicroMessageManager.Instance
            .Create(_microMessage)
            .SetTextColor(Color.red)
            .SetText(_errorText)
            .Show(1.5f);
    }
}
