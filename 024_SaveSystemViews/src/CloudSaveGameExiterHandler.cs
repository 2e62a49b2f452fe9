/*
 * Intercepts the game-exit event so cloud saves are uploaded before quitting. When the player has
 * cloud save enabled and set up, a short message announces the upload and the game exits once the
 * upload succeeds. On failure a popup shows the error and lets the player exit anyway or return to
 * the game. Without cloud save the game exits at once.
 */
using System;
using MicroMessages;
using Popups;
using Tools;
using UniRx;
using UnityEngine;
using Utils = Tools.Utils;

namespace SaveSystem.Views
{
    internal sealed class CloudSaveGameExiterHandler : MonoBehaviour
    {
        [SerializeField] private BaseCloudSaveData _cloudSavedData;
        [Header("Upload started feedback")]
        [SerializeField] private MicroMessageBlueprint _microMessage;
        [SerializeField] private GameText _uploadStartedText;
        [SerializeField] private GameSound _uploadStartedSound;
        [SerializeField] private GameColor _uploadStartedColor;
        [Header("Error Popup")]
        [SerializeField] private PopupBlueprint _errorPopup;
        [SerializeField] private Sprite _warning;
        [SerializeField] private GameText _errorText;
        [SerializeField] private GameText _exitGameText;
        [SerializeField] private GameText _returnToGameText;

        private void Start()
        {
            MainEvents.Instance.ExitGame.Subscribe(_ => OnExitGameEvent()).AddTo(gameObject);
        }

        private void OnExitGameEvent()
        {
            // Taking this branch means no message and no popup; the exit happens straight away.
            if (!_cloudSavedData.IsCloudSaveEnabledAndSetupByPlayer)
            {
                Utils.ExitGame(false);
                return;
            }

            ShowUploadStartedFeedback();
            StartUpload();
        }

        private void StartUpload()
        {
            // Success and failure go to separate callbacks, and the subscription is disposed
            // together with this object.
            _cloudSavedData.UploadToTheCloud(false).Subscribe(OnDataUploaded, OnDataUploadError).AddTo(gameObject);
        }

        private void ShowUploadStartedFeedback()
        {
            MonoSingleton<MicroMessageManager>.Instance.Create(_microMessage)
                .SetSound(_uploadStartedSound)
                .SetText(_uploadStartedText)
                .SetTextColor(_uploadStartedColor.Color)
                .Show(2f);
        }

        private void OnDataUploaded(CloudSaveUploadResult result)
        {
            Utils.ExitGame(false);
        }

        private void OnDataUploadError(Exception exception)
        {
            // The exception text is inserted verbatim where the localized template holds #ERROR.
            string error = _errorText.Replace("#ERROR", exception.Message);
            
            // Only confirming has an action attached, which exits the game; the cancel button
            // carries the return-to-game label and no action.
            MonoSingleton<PopupManager>.Instance.Create(_errorPopup)
                .SetImage(_warning)
                .SetDescription(error)
                .SetCancelButtonText(_returnToGameText)
                .SetConfirmAction(() => Utils.ExitGame(false))
                .SetConfirmationButtonText(_exitGameText)
                .Show();
        }
    }
}
