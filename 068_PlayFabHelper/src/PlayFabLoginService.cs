/*
 * Logs in to PlayFab by custom ID or by email and password, and exposes the result as an
 * observable. Logged-in state comes from PlayFabClientAPI. _isLogging marks an in-flight request,
 * and _loginResult caches the last success for later callers. Both login methods go through
 * LoginObservable. LoginObservable waits while a login is running and replays the cached result
 * when already logged in. Otherwise it returns a chain whose subscription sends the login request.
 */
using System;
using PlayFab;
using PlayFab.ClientModels;
using UniRx;
using UnityEngine;

namespace PlayFabHelper {
    internal class PlayFabLoginService {
        /// <summary>
        /// Because this is const false, UseDevId always returns false and the real custom ID is
        /// always sent.
        /// </summary>
        private const bool UseSpecialDevIdOnEditor = false;
        private const string DevId = "DEV_CUSTOM_ID_PLACEHOLDER"; // custom ID for developer to produce same PlayFab ID

        private readonly Subject<LoginResult> _onRequestResult = new Subject<LoginResult>();
        private readonly Subject<PlayFabError> _onRequestError = new Subject<PlayFabError>();
        /// <summary>
        /// Set by LoginResultCallback and cleared by Logout. It is what already-logged-in callers
        /// receive.
        /// </summary>
        private LoginResult _loginResult;
        /// <summary>
        /// Set to true when a request is sent. Cleared in both callbacks before they emit.
        /// </summary>
        private bool _isLogging;

        public bool IsLoggedIn => PlayFabClientAPI.IsClientLoggedIn();
        /// <summary>
        /// Empty string, not null, when no session exists.
        /// </summary>
        public string PlayerId => IsLoggedIn ? PlayFabSettings.staticPlayer.PlayFabId : "";

        public void Logout() {
            PlayFabClientAPI.ForgetAllCredentials();
            _loginResult = null;
        }

        public IObservable<LoginResult> LoginWithCustomIDObservable(string customId) {
            return LoginObservable(() => { LoginWithCustomId(customId); });
        }

        public IObservable<LoginResult> LoginWithEmailObservable(string email, string password) {
            return LoginObservable(() => { LoginWithEmail(email, password); });
        }

        /// <summary>
        /// The checks run when this method is called, not at subscription. During an in-flight
        /// login it waits 2 seconds and re-enters itself, repeating until the flag clears.
        /// </summary>
        private IObservable<LoginResult> LoginObservable(Action action) {
            if (_isLogging) {
                return Observable.Timer(TimeSpan.FromSeconds(2))
                    .ContinueWith(_ => LoginObservable(action));
            }

            if (IsLoggedIn) {
                return Observable.Return(_loginResult);
            }

            return _onRequestResult
                .Take(1)
                .Merge(_onRequestError.SelectMany((error) => Observable.Throw<LoginResult>(
                    new PlayFabCustomError(error) {
                    })))
                .Take(1)
                .DoOnSubscribe(action)
                .Do(_ => { })
                .DoOnError(_ => { });
        }

        /// <summary>
        /// CreateAccount = true makes PlayFab create a new account when the custom ID is unknown.
        /// Email login creates none.
        /// </summary>
        private void LoginWithCustomId(string customId) {
            _isLogging = true;
            PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest {
                    CustomId = UseDevId() ? DevId : customId,
                    CreateAccount = true
                }, LoginResultCallback,
                LoginErrorCallback);
        }

        private void LoginWithEmail(string email, string password) {
            _isLogging = true;
            PlayFabClientAPI.LoginWithEmailAddress(new LoginWithEmailAddressRequest {
                    Email = email,
                    Password = password
                },
                LoginResultCallback,
                LoginErrorCallback
            );
        }

        /// <summary>
        /// Check dev usage
        /// </summary>
        private bool UseDevId() {
            return Application.isEditor && UseSpecialDevIdOnEditor;
        }

        private void LoginErrorCallback(PlayFabError error) {
            _isLogging = false;
            _onRequestError.OnNext(error);
        }

        private void LoginResultCallback(LoginResult result) {
            // The flag is cleared and the result cached before OnNext, so subscribers reacting to
            // the emission already see the completed state.
            _isLogging = false;
            _loginResult = result;
            _onRequestResult.OnNext(result);
        }
    }
}
