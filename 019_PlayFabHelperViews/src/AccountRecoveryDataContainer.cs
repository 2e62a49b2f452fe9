/*
 * Collects an email for account recovery, validates it and sends a recovery request through
 * PlayFabManager. SetEmail updates the reactive email and its inline error text, and
 * IsProcessAvailable combines the email with an in-flight flag, so a submit control is enabled
 * only for a valid email while no request is running. Process raises that flag, and OnSuccess or
 * OnError clears it. On success SuccessEvent fires and the popup closes; two known PlayFab error
 * codes become inline error text, and any other failure goes to ErrorManager.
 */
using System;
using UniRx;
using UnityEngine;
using Tools;
using Tools.Interfaces;
using ErrorSystem;
using UIFlow;

namespace PlayFabHelper.Views
{
    public class AccountRecoveryDataContainer : MonoBehaviour, IEmailInputHandler, IProcessor
    {
        #region Editor
        [SerializeField]
        private UIScreen _recoveryPopup;
        [Header("Errors")]
        [SerializeField]
        private ErrorData _emailNotValidError;
        [SerializeField]
        private ErrorData _emailNotLinkedError;
        #endregion

        public string Email => _email.Value;
        public IReadOnlyReactiveProperty<string> EmailProperty => _email;
        public IReadOnlyReactiveProperty<string> EmailError => _error;

        public IObservable<Unit> SuccessEvent => _successEvent;

        /// <summary>
        /// Each read of this getter builds a new combined property from the email and the
        /// processing flag.
        /// </summary>
        public IReadOnlyReactiveProperty<bool> IsProcessAvailable => _email.CombineLatest(
                                                                            _isProcessing,
                                                                            (e, p) => IsEmailValid(e) && !p)
                                                                        .ToReadOnlyReactiveProperty();

        private readonly ReactiveProperty<string> _email = new ReactiveProperty<string>();
        private readonly ReactiveProperty<string> _error = new ReactiveProperty<string>();
        private readonly Subject<Unit> _successEvent = new Subject<Unit>();
        private readonly ReactiveProperty<bool> _isProcessing = new ReactiveProperty<bool>();

        /// <summary>
        /// Assigning a new request here disposes the previous subscription, so a second Process
        /// call cancels the first; Awake ties it to the GameObject so a pending request ends on
        /// destroy.
        /// </summary>
        private readonly SerialDisposable _requestDisposable = new SerialDisposable();

        private void Awake()
        {
            _requestDisposable.AddTo(gameObject);
        }

        public void Process()
        {
            _isProcessing.Value = true;
            // DoOnCancel clears the processing flag when the subscription is disposed before
            // completing, because neither OnSuccess nor OnError runs in that case.
            _requestDisposable.Disposable = PlayFabManager.Instance
                                                          .SendAccountRecoveryEmail(Email)
                                                          .DoOnCancel(() => _isProcessing.Value = false)
                                                          .Subscribe(OnSuccess, OnError);
        }

        private void OnSuccess(PlayFab.ClientModels.SendAccountRecoveryEmailResult result)
        {
            _isProcessing.Value = false;
            // A null result clears the flag but fires no success and leaves the popup open.
            if (result == null)
                return;
            
            _successEvent.OnNext(Unit.Default);
            _recoveryPopup.Close();
        }

        private void OnError(Exception exception)
        {
            _isProcessing.Value = false;
            if (exception is PlayFabCustomError playFabError) {
                switch (playFabError.PlayFabError.Error) {
                    case PlayFab.PlayFabErrorCode.AccountNotFound:
                        _error.Value = _emailNotLinkedError.Text;
                        return;
                    
                    case PlayFab.PlayFabErrorCode.InvalidEmailAddress:
                        _error.Value = _emailNotValidError.Text;
                        return;
                }
            }
            ErrorManager.Instance.NotifyError(exception);
        }

        public void SetEmail(string email)
        {
            _email.Value = email;

            EmailErrorChecker();
        }

        private void EmailErrorChecker()
        {
            string message = "";
            // An empty email gets no error text even though it is invalid, so a blank field is not
            // flagged while typing.
            if (!IsEmailValid(_email.Value) && _email.Value.Length > 0)
                message = _emailNotValidError.Text;

            _error.Value = message;
        }

        private bool IsEmailValid(string email)
        {
            return email.IsEmailAddress();
        }
    }
}
