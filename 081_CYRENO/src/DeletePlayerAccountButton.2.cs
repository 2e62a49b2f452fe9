/*
 * Deletes the player's account after a confirmation popup. Confirming logs an analytics event and
 * requests master-player deletion from PlayFab. The reply is reported as a green or red micro
 * message.
 */
using System;
using Analytics;
using MicroMessages;
using Localization;
using Popups;
using PlayFab;
using PlayFab.ClientModels;
using PlayFabHelper;
using Tools;
using UITools;
using UniRx;
using UnityEngine;
using UnityEngine.Events;

public class DeletePlayerAccountButton : BasicButton
{
    
    [Header("Confirmation")]
    [SerializeField]
    private GameText _confirmationText;
    [SerializeField]
    private PopupBlueprint _confirmationPopup;
    [SerializeField]
    private Sprite _warningImage;
    [SerializeField, Tooltip("Optional")]
    private GameSound _deleteSound;
    [SerializeField]
    private PlayFabCredentialSaveDataHolder _playerCredentialData;

    [Header("Micro Message")]
    [SerializeField]
    private MicroMessageBlueprint _microMessage;
    [SerializeField]
    private GameText _successText;
    [SerializeField]
    private GameText _errorText;

    protected override void ClickAction()
    {
        // DeletePlayerAccount runs only from the confirm action; cancelling closes the popup
        // without a request.
        MonoSingleton<PopupManager>.Instance
            .Create(_confirmationPopup)
            .SetDescription(_confirmationText)
            .SetImage(_warningImage)
            .SetConfirmationButtonText(new LocalizedString("Basic/Yes"))
            .SetCancelButtonText(new LocalizedString("Basic/Cancel"))
            .SetConfirmAction(() => { DeletePlayerAccount(); })
            .Show();
    }

    private void DeletePlayerAccount()
    {
        // The request is logged with the player id before the call, so it is recorded even when
        // deletion fails.
        AnalyticsManager.CurrentPlatform.LogEvent("AskAccountDeletion", 
            PlayFabManager.Instance.PlayerId);

        // The callbacks are tied to this GameObject; if it is destroyed before the reply arrives,
        // neither one runs.
        PlayFabManager.Instance
            .DeleteMasterPlayerObservable()
            .Subscribe(OnSuccess, OnError)
            .AddTo(gameObject);
    }

    private void OnSuccess(ExecuteCloudScriptResult result)
    {
        // A null result shows no message and keeps the stored credentials.
        if (result == null)
            return;

        // The stored email and password are cleared before the sound and the success message.
        _playerCredentialData.ResetEmailAndPassword();

        Singleton<UIButtonSoundPlayer>.Instance.PlaySound(_deleteSound);

        // Both outcome messages use the same blueprint and stay up for 1.5 seconds; only the color
        // and text differ.
        MonoSingleton<MicroMessageManager>.Instance
            .Create(_microMessage)
            .SetTextColor(Color.green)
            .SetText(_successText)
            .Show(1.5f);
    }

    /// <summary>
    /// Any failure of the request ends up here; the exception itself is neither shown nor logged.
    /// </summary>
    private void OnError(Exception exception)
    {
        MonoSingleton<MicroMessageManager>.Instance
            .Create(_microMessage)
            .SetTextColor(Color.red)
            .SetText(_errorText)
            .Show(1.5f);
    }
}
