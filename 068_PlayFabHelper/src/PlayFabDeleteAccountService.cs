/*
 * Runs the "DeletePlayerAccount" CloudScript function as an observable. It follows the same
 * subject-and-callback pattern as the other services. Subscribing sends the ExecuteCloudScript
 * request. The callback's result or error becomes the single emission or failure.
 */
using System;
using PlayFab;
using PlayFab.ClientModels;
using UniRx;

namespace PlayFabHelper {
    internal class PlayFabDeleteAccountService {
        private readonly Subject<ExecuteCloudScriptResult> _onDeletePlayerRequestResult =
            new Subject<ExecuteCloudScriptResult>();

        private readonly Subject<PlayFabError> _onRequestError = new Subject<PlayFabError>();

        /// <summary>
        /// Only PlayFab-level errors reach the error branch. A failure raised inside the script
        /// itself comes back in the ExecuteCloudScriptResult through OnSuccess, so callers must
        /// inspect the result.
        /// </summary>
        public IObservable<ExecuteCloudScriptResult> DeletePlayerAccountObservable() {
            return _onDeletePlayerRequestResult
                .Take(1)
                .Merge(_onRequestError.SelectMany((error) => Observable.Throw<ExecuteCloudScriptResult>(
                    new PlayFabCustomError(error) {
                    })))
                .Take(1)
                .DoOnSubscribe(() => { DeleteMasterAccountCall(); })
                .Do(_ => { })
                .DoOnError(_ => { });
        }

        private void DeleteMasterAccountCall() {
            // GeneratePlayStreamEvent asks PlayFab to log a PlayStream event for this script
            // execution.
            var request = new ExecuteCloudScriptRequest() {
                FunctionName = "DeletePlayerAccount",
                GeneratePlayStreamEvent = true
            };
            PlayFabClientAPI.ExecuteCloudScript(request,
                OnSuccess,
                OnError);
        }

        private void OnSuccess(ExecuteCloudScriptResult result) {
            _onDeletePlayerRequestResult.OnNext(result);
        }

        private void OnError(PlayFabError error) {
            _onRequestError.OnNext(error);
        }
    }
}
