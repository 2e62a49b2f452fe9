/*
 * Shows one of two GameObjects depending on whether the credential data holder reports a linked
 * email. While enabled, it renders once immediately and again on each email-or-password change
 * notification.
 */
using Tools;
using UnityEngine;
using UniRx;
using ErrorSystem;

namespace PlayFabHelper.Views
{
    internal sealed class ObjectSwitcherAccordingToEmailLinked : MonoBehaviour
    {
        [SerializeField] private PlayFabCredentialSaveDataHolder _credentialSavedData = default;        
        [SerializeField] private GameObject _linkedObject = default;
        [SerializeField] private GameObject _notLinkedObject = default;

        private readonly SerialDisposable _disposable = new SerialDisposable();

        private void Awake()
        {
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            RefreshView();
            _disposable.Disposable = _credentialSavedData.OnEmailOrPasswordChanged.Subscribe(_ => RefreshView());
        }

        private void OnDisable()
        {
            // Disposing the inner subscription stops refreshes while the object is inactive;
            // OnEnable assigns a fresh subscription next time.
            _disposable.Disposable?.Dispose();
        }

        private void RefreshView()
        {
            bool linked = _credentialSavedData.IsEmailLinked();
            _linkedObject.SetActive(linked);
            _notLinkedObject.SetActive(!linked);
        }
    }
}
