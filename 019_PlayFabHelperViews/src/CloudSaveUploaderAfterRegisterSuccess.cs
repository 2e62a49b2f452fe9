/*
 * Once the email registration component on the same GameObject reports success, uploads the cloud
 * save data. If the upload result reports success, it shows a micro message with the configured
 * text, colour and sound. Both subscriptions are tied to the GameObject, so they end when it is
 * destroyed.
 */
using UnityEngine;
using Tools;
using UniRx;
using MicroMessages;
using SaveSystem;

namespace PlayFabHelper.Views
{
    [RequireComponent(typeof(PlayFabEmailRegisterDataContainer))]
    internal sealed class CloudSaveUploaderAfterRegisterSuccess : MonoBehaviour
    {
        #region Editor
        [SerializeField]
        private BaseCloudSaveData _cloudSaveData;
        [Header("Success Feedback")]
        [SerializeField]
        private GameText _successText;
        [SerializeField]
        private GameSound _successSound;
        [SerializeField]
        private MicroMessageBlueprint _microMessageBlueprint;
        [SerializeField]
        private GameColor _successColor;
        #endregion
        
        private void Start()
        {
            GetComponent<PlayFabEmailRegisterDataContainer>()
                .SuccessEvent
                .Subscribe(_ => OnRegisterSuccess())
                .AddTo(gameObject);
        }

        private void OnRegisterSuccess()
        {
            _cloudSaveData.UploadToTheCloud()
                          .Subscribe(OnUploadSuccess)
                          .AddTo(gameObject);
        }

        private void OnUploadSuccess(CloudSaveUploadResult result)
        {
            // A failed upload shows no feedback at all.
            if (result.Success)
                DisplaySuccessFeedback();
        }

        private void DisplaySuccessFeedback()
        {
            MicroMessageManager.Instance
                .Create(_microMessageBlueprint)
                .SetTextColor(_successColor.Color)
                .SetText(_successText)
                .SetSound(_successSound)
                .Show();
        }
    }
}
