/*
 * Button that uploads the local save to the cloud, optionally after a confirmation popup. It is
 * interactable only while neither an upload nor a download is running, through a subscription made
 * in OnEnable and disposed in OnDisable. A successful result shows a micro message. A failed
 * status is mapped to a configured error asset, and an exception from the request stream becomes a
 * retryable error. Both are wrapped in the shared error template and sent to the error manager.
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
    internal sealed class UploadSaveFileToCloudButton : BasicButton
    {
        /// <summary>
        /// Used only for errors built from stream exceptions.
        /// </summary>
        private const int ErrorCode = 30;
        
        [SerializeField] private BaseCloudSaveData _cloudSaveData;
        [SerializeField] private bool _forceUpload;
        [SerializeField] private bool _withConfirmationPopup;
        
        [Header("Success Feedback"), SerializeField] private GameText _successText;
        [SerializeField] private GameSound _successSound;
        [SerializeField] private MicroMessageBlueprint _microMessageBlueprint;
        [SerializeField] private GameColor _successColor;
        
        [Header("Errors"), SerializeField] private GameText _errorText;
        [SerializeField] private ErrorData _accountNotLinkedError;
        [SerializeField] private ErrorData _onlineFeatureDisabledError;
        [SerializeField] private ErrorData _cloudSaveDisabledError;
        [SerializeField] private ErrorData _unknownError;
        
        [Header("Confirmation Popup"), SerializeField] private Sprite _warning;
        [SerializeField] private PopupBlueprint _blueprint;
        [SerializeField] private GameText _confirmationText;
        [SerializeField] private GameText _confirmButtonText;
        [SerializeField] private GameText _cancelButtonText;

        /// <summary>
        /// Assigning a new upload subscription disposes the previous one, so only the latest
        /// request reports back. Both holders are also disposed with the GameObject.
        /// </summary>
        private readonly SerialDisposable _requestDisposable = new SerialDisposable();
        private readonly SerialDisposable _interactableDisposable = new SerialDisposable();

        private void Awake()
        {
            _requestDisposable.AddTo(gameObject);
            _interactableDisposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            // For example, downloading false and uploading false enable the button, and either
            // flag being true disables it.
            _interactableDisposable.Disposable = _cloudSaveData.IsDownloading
                .CombineLatest(_cloudSaveData.IsUploading, (i, u) => !i && !u)
                .Subscribe(Enable);
        }
        
        private void OnDisable() => _interactableDisposable.Disposable?.Dispose();

        protected override void ClickAction()
        {
            if (_withConfirmationPopup)
            {
                DisplayConfirmationPopup();
                return;
            }
            
            StartUploadRequest();
        }
        private void DisplayConfirmationPopup()
        {
            // Confirming goes through the same upload path as a direct click.
            MonoSingleton<PopupManager>.Instance.Create(_blueprint)
                .SetDescription(_confirmationText)
                .SetImage(_warning)
                .SetConfirmAction(()=> StartUploadRequest())
                .SetConfirmationButtonText(_confirmButtonText)
                .SetCancelButtonText(_cancelButtonText)
                .Show();
        }

        /// <summary>
        /// The force flag set in the inspector is passed on every call, retries included.
        /// </summary>
        private void StartUploadRequest() => _requestDisposable.Disposable = _cloudSaveData
            .UploadToTheCloud(_forceUpload)
            .Subscribe(OnUploadProcessCompleted, HandleError);

        private void OnUploadProcessCompleted(CloudSaveUploadResult result)
        {
            if (result.Success)
            {
                DisplaySuccessFeedback();
                return;
            }
            
            // Every status other than success is treated as an error, with no special cases.
            HandleError(result.Status);
        }

        private void DisplaySuccessFeedback()
        {
            MonoSingleton<MicroMessageManager>.Instance.Create(_microMessageBlueprint)
                .SetTextColor(_successColor.Color)
                .SetText(_successText)
                .SetSound(_successSound)
                .Show(1.5f);
        }
        
        private void HandleError(Exception exception)
        {
            // The retry callback calls StartUploadRequest directly and skips any confirmation
            // popup.
            var exceptionError = new BasicError(ErrorCode, _errorText.Replace("#ERROR", exception.Message), true, StartUploadRequest);
            ErrorManager.Instance.NotifyError(exceptionError);
        }

        private void HandleError(CloudSaveUploadStatus status)
        {
            var error = GetErrorInfoFromStatus(status);
            // For example, the template "Upload failed: #ERROR" with the asset text "Cloud
            // disabled" gives "Upload failed: Cloud disabled".
            var localizedError = error.OverrideText(GetErrorText(error));
            ErrorManager.Instance.NotifyError(localizedError);
        }
        
        private string GetErrorText(IError error) => _errorText.Replace("#ERROR", error.Text);
        
        private ErrorData GetErrorInfoFromStatus(CloudSaveUploadStatus status)
        {
            // Any status not listed here falls back to the unknown error asset.
            var error = status switch
            {
                CloudSaveUploadStatus.AccountNotLinked => _accountNotLinkedError,
                CloudSaveUploadStatus.SaveCloudDisabled => _cloudSaveDisabledError,
                CloudSaveUploadStatus.OnlineFeatureDisabled => _onlineFeatureDisabledError,
                _ => _unknownError,
            };
            return error;
        }
    }
}
