/*
 * Sets the player's title display name through PlayFab. The name is first forced into a 3–25
 * character length. Subscribing to the returned observable sends the update request. The callbacks
 * feed two subjects whose first value or error ends the sequence.
 */
using PlayFab;
using System;
using PlayFab.ClientModels;
using UniRx;

namespace PlayFabHelper {
    internal class PlayFabDisplayNameService {
        /// <summary>
        /// MaxCharacters and MinCharacters set the length range that BasicNameCheck enforces before
        /// the request is sent.
        /// </summary>
        private const int MaxCharacters = 25;
        private const int MinCharacters = 3;

        private readonly Subject<UpdateUserTitleDisplayNameResult> _onRequestResult =
            new Subject<UpdateUserTitleDisplayNameResult>();

        private readonly Subject<PlayFabError> _onRequestError = new Subject<PlayFabError>();

        public IObservable<UpdateUserTitleDisplayNameResult> SetDisplayNameObservable(string displayName) {
            // The name is adjusted when this method is called, not at subscription. A null name
            // throws here, before any observable is returned.
            displayName = BasicNameCheck(displayName);
            return _onRequestResult
                .Take(1)
                .Merge(_onRequestError.SelectMany((error) => Observable.Throw<UpdateUserTitleDisplayNameResult>(
                    new PlayFabCustomError(error) {
                    })))
                .Take(1)
                .DoOnSubscribe(() => { SetDisplayName(displayName); })
                .Do(_ => { })
                .DoOnError(_ => { });
        }

        /// <summary>
        /// Longer names are cut, shorter ones padded with spaces. Example: a 30-character name
        /// keeps its first 25 characters, and "ab" becomes "ab " (one trailing space). Names of 3
        /// to 25 characters pass through unchanged.
        /// </summary>
        private string BasicNameCheck(string displayName) {
            var length = displayName.Length;
            if (length > MaxCharacters) {
                return displayName[..MaxCharacters];
            }

            return length < MinCharacters
                ? displayName.PadRight(MinCharacters)
                : displayName;
        }

        private void SetDisplayName(string displayName) {
            // Set DisplayName
            var request = new UpdateUserTitleDisplayNameRequest() {
                DisplayName = displayName
            };
            PlayFabClientAPI.UpdateUserTitleDisplayName(
                request,
                SuccessCallback,
                ErrorCallback
            );
        }

        private void ErrorCallback(PlayFabError error) {
            _onRequestError.OnNext(error);
        }

        private void SuccessCallback(UpdateUserTitleDisplayNameResult result) {
            _onRequestResult.OnNext(result);
        }
    }
}
