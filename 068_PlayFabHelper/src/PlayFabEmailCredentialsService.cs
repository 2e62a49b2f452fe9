/*
 * Adds email and password credentials to the currently logged-in PlayFab account through
 * AddUsernamePassword. Subscribing to the returned observable sends the request. The success or
 * error callback feeds a subject, and the first value or error ends the sequence. When no username
 * is given, one is filled in from Utils.GenerateUniqueId.
 */
using PlayFab;
using System;
using PlayFab.ClientModels;
using Tools;
using UniRx;

namespace PlayFabHelper {
    internal class PlayFabEmailCredentialsService {
        private readonly Subject<AddUsernamePasswordResult> _onAddEmailRequestResult =
            new Subject<AddUsernamePasswordResult>();

        private readonly Subject<PlayFabError> _onAddEmailRequestError = new Subject<PlayFabError>();

        /// <summary>
        /// The arguments are captured and used only when a subscription fires the request. Each new
        /// subscription sends the request again.
        /// </summary>
        public IObservable<AddUsernamePasswordResult> AddEmailAndPasswordObservable(string email, string password,
            string username = "") {
            return _onAddEmailRequestResult
                .Take(1)
                .Merge(_onAddEmailRequestError.SelectMany((error) => Observable.Throw<AddUsernamePasswordResult>(
                    new PlayFabCustomError(error) {
                    })))
                .Take(1)
                .DoOnSubscribe(() => { AddEmailAndPassword(email, password, username); })
                .Do(_ => { })
                .DoOnError(_ => { });
        }

        private void AddEmailAndPassword(string email, string password, string username = "") {
            // A null or empty username is replaced with the value of Utils.GenerateUniqueId(20).
            // Any other username is sent exactly as given.
            var request = new AddUsernamePasswordRequest {
                Email = email,
                Password = password,
                Username = string.IsNullOrEmpty(username)
                    ? Utils.GenerateUniqueId(20)
                    : username
            };

            PlayFabClientAPI.AddUsernamePassword(
                request,
                AddEmailSuccessCallback,
                AddEmailErrorCallback
            );
        }

        private void AddEmailErrorCallback(PlayFabError error) {
            _onAddEmailRequestError.OnNext(error);
        }

        private void AddEmailSuccessCallback(AddUsernamePasswordResult result) {
            _onAddEmailRequestResult.OnNext(result);
        }
    }
}
