/*
 * Displays the email held by the credential data holder. It re-renders on enable and whenever the
 * holder reports an email or password change, and it can ask the holder to refresh the email from
 * cloud data once at Start.
 */
using Tools;
using TextTools;
using UnityEngine;
using UniRx;

namespace PlayFabHelper.Views
{
    internal sealed class PlayFabLinkedEmailText : BasicText
    {
        [SerializeField] private bool _refreshFromCloud = true;
        [SerializeField] private PlayFabCredentialSaveDataHolder _credentialSavedData = default;

        private readonly SerialDisposable _disposable = new SerialDisposable();

        protected override void Awake()
        {
            base.Awake();
            _disposable.AddTo(gameObject);
        }

        private void Start()
        {
            if (_refreshFromCloud)
            {
                // This runs after OnEnable has already rendered the stored email. Any change the
                // refresh reports through OnEmailOrPasswordChanged re-renders the text.
                _credentialSavedData.RefreshEmailFromCloudData();
            }
        }

        private void OnEnable()
        {
            RefreshView();
            _disposable.Disposable = _credentialSavedData.OnEmailOrPasswordChanged.Subscribe(_ => RefreshView());
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }

        private void RefreshView()
        {
            SetText(_credentialSavedData.Email);
        }
    }
}
