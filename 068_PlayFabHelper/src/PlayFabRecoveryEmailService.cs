using System;
using PlayFab;
using PlayFab.ClientModels;
using UniRx;

namespace PlayFabHelper {
    internal class PlayFabRecoveryEmailService {
        private readonly Subject<SendAccountRecoveryEmailResult> _onSuccess = new Subject<SendAccountRecoveryEmailResult>();
        private readonly Subject<PlayFabError> _onError = new Subject<PlayFabError>();

        /// <summary>
        /// Asks the title to mail a password reset link to the address. The request is sent on
        /// subscribe; the first success or error ends the stream.
        /// </summary>
        public IObservable<SendAccountRecoveryEmailResult> SendAccountRecoveryEmail(string email) {
            return _onSuccess
                .Take(1)
                .Merge(_onError.SelectMany((error) => Observable.Throw<SendAccountRecoveryEmailResult>(
                    new PlayFabCustomError(error))))
                .Take(1)
                .DoOnSubscribe(() => { SendRequest(email); });
        }

        private void SendRequest(string email) {
            PlayFabClientAPI.SendAccountRecoveryEmail(new SendAccountRecoveryEmailRequest {
                    Email = email,
                    TitleId = PlayFabSettings.TitleId
                },
                OnSuccess,
                OnError
            );
        }

        private void OnError(PlayFabError error) {
            _onError.OnNext(error);
        }

        private void OnSuccess(SendAccountRecoveryEmailResult result) {
            _onSuccess.OnNext(result);
        }
    }
}
