/*
 * Wraps PlayFab's callback-based GetAccountInfo call in an observable. Subscribing sends the
 * request. The success or error callback then pushes into a subject that the returned chain
 * listens to. The first value or error ends the sequence.
 */
using System;
using PlayFab;
using PlayFab.ClientModels;
using UniRx;

namespace PlayFabHelper {
    internal class PlayFabAccountInfoService {
        private readonly Subject<GetAccountInfoResult> _onSuccess = new Subject<GetAccountInfoResult>();
        private readonly Subject<PlayFabError> _onError = new Subject<PlayFabError>();

        /// <summary>
        /// Each subscription sends a new request. The subjects are shared, so the first result
        /// pushed to them completes every subscription active at that moment. A PlayFab error is
        /// rethrown as PlayFabCustomError.
        /// </summary>
        public IObservable<GetAccountInfoResult> GetAccountInfo() {
            return _onSuccess
                .Take(1)
                .Merge(_onError.SelectMany((error) => Observable.Throw<GetAccountInfoResult>(
                    new PlayFabCustomError(error) {
                    })))
                .Take(1)
                .DoOnSubscribe(() => { AccountInfoRequest(); })
                .Do(_ => { })
                .DoOnError(_ => { });
        }

        private void AccountInfoRequest() {
            PlayFabClientAPI.GetAccountInfo(
                new GetAccountInfoRequest(),
                OnGetAccountInfoSuccess,
                OnError
            );
        }

        private void OnError(PlayFabError error) {
            _onError.OnNext(error);
        }

        private void OnGetAccountInfoSuccess(GetAccountInfoResult result) {
            _onSuccess.OnNext(result);
        }
    }
}
