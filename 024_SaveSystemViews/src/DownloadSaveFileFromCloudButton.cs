/*
 * Button that downloads the current save directory from the cloud and, on success, reloads the
 * game from that directory. It is interactable only while no download or upload is running,
 * through a subscription made in OnEnable and disposed in OnDisable. A click either starts the
 * request at once or first shows a confirmation popup whose confirm action starts it. On success
 * it shows a micro message and reloads, and when the cloud has nothing it shows an info popup. An
 * upload starting mid-download ends the flow silently, and any other status or a stream exception
 * goes to the error manager with localized text.
 */
using System;
using ErrorSystem;
using MicroMessages;
using Popups;
using Tools;
using UITools;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using MonoBehaviour = UnityEngine.MonoBehaviour;

namespace SaveSystem.Views
{
    internal sealed class DownloadSaveFileFromCloudButton : BasicButton
    {
        /// <summary>
        /// Used only for errors built from stream exceptions; errors from a status use the
        /// ErrorData assets below.
        /// </summary>
        private const int ErrorCode = 40;
        
        [SerializeField] private BaseCloudSaveData _cloudSaveData;
        [SerializeField] private bool _forceDownload;
        [SerializeField] private bool _withConfirmationPopup;
        
        [Header("Errors"), SerializeField] private GameText _errorText;
        [SerializeField] private ErrorData _accountNotLinkedError;
        [SerializeField] private ErrorData _onlineFeatureDisabledError;
        [SerializeField] private ErrorData _cloudSaveDisabledError;
        [SerializeField] private ErrorData _dataMalformedError;
        [SerializeField] private ErrorData _unknownError;

        [Header("Success Feedback"), SerializeField]
        private GameText _successText;
        [SerializeField] private GameSound _successSound;
        [SerializeField] private MicroMessageBlueprint _microMessageBlueprint;
        [SerializeField] private GameColor _successColor;
        
        [Header("Confirmation Popup"), SerializeField] private Sprite _warning;
        [SerializeField] private GameText _confirmationText;
        [SerializeField] private GameText _confirmButtonText;
        [SerializeField] private GameText _cancelButtonText;
        
        [Header("Other Feedbacks"), SerializeField] private PopupBlueprint _popupBlueprint;
        [SerializeField] private GameText _nothingToDownloadText;
        [SerializeField] private GameText _ok;
        
        /// <summary>
        /// Holds the request that is running. Assigning a new subscription disposes the previous
        /// one, so a repeated request replaces the earlier one instead of stacking with it.
        /// </summary>
        private readonly SerialDisposable _requestDisposable = new SerialDisposable();
        private readonly SerialDisposable _interactableDisposable = new SerialDisposable();
        
        private void Awake()
        {
            // Tying both holders to the GameObject disposes a pending request and the
            // interactability subscription when the object is destroyed.
            _requestDisposable.AddTo(gameObject);
            _interactableDisposable.AddTo(gameObject);
        }
        
        private void OnEnable()
        {
            // Enabled only when both flags are false. For example, downloading false and uploading
            // true give false, so the button is disabled during either transfer.
            _interactableDisposable.Disposable = _cloudSaveData.IsDownloading
                .CombineLatest(_cloudSaveData.IsUploading, (i, u) => !i && !u)
                .Subscribe(Enable);
        }
        
        /// <summary>
        /// Only the inner subscription is disposed, so the holder can take a new one on the next
        /// OnEnable.
        /// </summary>
        private void OnDisable() => _interactableDisposable.Disposable?.Dispose();

        protected override void ClickAction()
        {
            if (_withConfirmationPopup)
            {
                DisplayConfirmationPopup();
                return;
            }
            
            StartDownloadRequest();
        }

        private void StartDownloadRequest()
        {
            // The directory is read once and passed to the completion handler, so the reload uses
            // the same directory the download was made for.
            var saveDirectory = _cloudSaveData.GetCurrentSaveDirectory();
            _requestDisposable.Disposable = _cloudSaveData.DownloadFromTheCloud(saveDirectory, _forceDownload)
                .Subscribe(result => OnDownloadRequestCompleted(result, saveDirectory), HandleError);
        }

        private void OnDownloadRequestCompleted(CloudSaveDownloadResult result, string saveDirectory)
        {
            if (result.Success)
            {
                DisplaySuccessFeedback();
                SaveManager.Instance.LoadFromFullDirectory(saveDirectory, true, true);
                return;
            }

            if (result.Status is CloudSaveDownloadStatus.NothingToDownload)
            {
                DisplayNothingToDownloadPopup();
                return;
            }

            // This status ends the flow with no feedback and no error.
            if (result.Status is CloudSaveDownloadStatus.UploadFlowStartedMidDownload)
                return;
            
            HandleError(result.Status);
        }

        private void HandleError(Exception exception)
        {
            // The error gets StartDownloadRequest as its retry callback, so a retry goes straight
            // to the request and skips any confirmation popup.
            var exceptionError = new BasicError(ErrorCode, _errorText.Replace("#ERROR", exception.Message), true, StartDownloadRequest);
            ErrorManager.Instance.NotifyError(exceptionError);
        }

        private void HandleError(CloudSaveDownloadStatus status)
        {
            var error = GetErrorInfoFromStatus(status);
            // The asset's text is put into the shared template at the #ERROR marker. For example,
            // "Download failed: #ERROR" with "No account" gives "Download failed: No account".
            var localizedError = error.OverrideText(GetErrorText(error));
            ErrorManager.Instance.NotifyError(localizedError);
        }

        private string GetErrorText(IError error) => _errorText.Replace("#ERROR", error.Text);

        private ErrorData GetErrorInfoFromStatus(CloudSaveDownloadStatus status)
        {
            // Any status not listed here, success included, falls back to the unknown error asset.
            var error = status switch
            {
                CloudSaveDownloadStatus.AccountNotLinked => _accountNotLinkedError,
                CloudSaveDownloadStatus.SaveCloudDisabled => _cloudSaveDisabledError,
                CloudSaveDownloadStatus.OnlineFeatureDisabled => _onlineFeatureDisabledError,
                CloudSaveDownloadStatus.DataMalformed => _dataMalformedError,
                _ => _unknownError,
            };
            return error;
        }

        private void DisplayNothingToDownloadPopup()
        {
            // Only a cancel button labelled with the OK text is shown, so the popup just informs
            // the player.
            MonoSingleton<PopupManager>.Instance.Create(_popupBlueprint)
                .SetDescription(_nothingToDownloadText)
                .SetCancelButtonText(_ok)
                .SetHasConfirmButton(false)
                .Show();
        }

        private void DisplaySuccessFeedback()
        {
            MonoSingleton<MicroMessageManager>.Instance.Create(_microMessageBlueprint)
                .SetTextColor(_successColor.Color)
                .SetText(_successText)
                .SetSound(_successSound)
                .Show(1.5f);
        }

        private void DisplayConfirmationPopup()
        {
            // Confirming runs the same request path as a click without the popup.
            MonoSingleton<PopupManager>.Instance.Create(_popupBlueprint)
                .SetDescription(_confirmationText)
                .SetImage(_warning)
                .SetConfirmAction(() => StartDownloadRequest())
                .SetConfirmationButtonText(_confirmButtonText)
                .SetCancelButtonText(_cancelButtonText)
                .Show();
        }
    }
}
