/*
 * Wraps the callback-based PlayFab client calls for reading a leaderboard page, reading the page
 * around the player, and updating a statistic. Each call returns an observable that sends its
 * request only when subscribed and completes after one response. A failure surfaces as OnError
 * with a PlayFabCustomError. Only GetLeaderboard reads and fills the cache, which MarkAsDirty
 * clears for one key or entirely.
 */
using System;
using PlayFab;
using PlayFab.ClientModels;
using UniRx;

namespace PlayFabHelper
{
    /// <summary>
    /// Exposes PlayFab client leaderboard calls as observables. Each call type shares one success
    /// subject and one error subject; each request is sent with itself as custom data, so its
    /// subscriptions receive only its own response.
    /// </summary>
    internal class PlayFabLeaderboardService
    {
        private readonly Subject<UpdatePlayerStatisticsResult> _onUpdateSuccess = new();
        private readonly Subject<PlayFabError> _onUpdateError = new();
        private readonly Subject<PlayFabError> _onGetAroundError = new();
        private readonly Subject<PlayFabError> _onGetError = new();
        private readonly Subject<GetLeaderboardResult> _onGetSuccess = new();
        private readonly Subject<GetLeaderboardAroundPlayerResult> _onGetAroundSuccess = new();
        /// <summary>
        /// Entries here live 120 seconds instead of the handler's default of 60.
        /// </summary>
        readonly LeaderboardResultsCacheHandler _cache = new(120);

        /// <summary>
        /// Emits the errors of every SendLeaderboardScore request, whichever caller made it.
        /// </summary>
        public IObservable<PlayFabError> OnLeaderboardUpdatedError => _onUpdateError;
        public IObservable<UpdatePlayerStatisticsResult> OnLeaderboardUpdateSuccess => _onUpdateSuccess;

        public void MarkAsDirty(string key)
        {
            _cache.SetDirty(key);
        }

        public void MarkAsDirty()
        {
            _cache.SetDirty();
        }

        public IObservable<GetLeaderboardResult> GetLeaderboard(string key, int maxResults, int startPosition)
        {
            // A cache hit needs the same key, count and start position; asking for the same board
            // with a different count fetches again.
            var cachedResult = _cache.GetCachedResult(key, maxResults, startPosition);

            // Early return
            if (cachedResult != null)
            {
                // A hit completes at once with no network call, and it is not re-cached, so its
                // age keeps counting from the original fetch.
                return Observable.Return(cachedResult.Result);
            }

            var request = new GetLeaderboardRequest
            {
                MaxResultsCount = maxResults,
                StartPosition = startPosition,
                StatisticName = key
            };

            // Both streams are filtered by reference equality with this request's CustomData. The
            // error branch is turned into an OnError carrying PlayFabCustomError, and the outer
            // Take(1) ends the stream on whichever of the two arrives first.
            var thrown = _onGetSuccess.Where(r => r.CustomData == request).Take(1).Merge(_onGetError.Where(e => e.CustomData == request).SelectMany<PlayFabError, GetLeaderboardResult>(error => Observable.Throw<GetLeaderboardResult>(new PlayFabCustomError(error)))).Take(1)
                                      .DoOnSubscribe(() =>
                                       {
                                           // Nothing is sent until something subscribes, and each
                                           // subscription sends the request again; only successful
                                           // results reach the cache below.
                                           PlayFabClientAPI.GetLeaderboard(request, OnGetSuccess, OnGetError, request);
                                       })
                                      .Do(result => _cache.CacheValue(key, maxResults, startPosition, result))
                                      .DoOnError(error => { });

            return thrown;
        }

        /// <summary>
        /// Not cached: each subscription queries PlayFab.
        /// </summary>
        public IObservable<GetLeaderboardAroundPlayerResult> GetLeaderboardAroundPlayer(string key, int maxResults)
        {
            var request = new GetLeaderboardAroundPlayerRequest
            {
                MaxResultsCount = maxResults,
                StatisticName = key
            };

            var thrown = _onGetAroundSuccess.Where(r => r.CustomData == request).Take(1).Merge(_onGetAroundError.Where(e => e.CustomData == request).SelectMany<PlayFabError, GetLeaderboardAroundPlayerResult>(error => Observable.Throw<GetLeaderboardAroundPlayerResult>(new PlayFabCustomError(error)))).Take(1)
                                            .DoOnSubscribe(() =>
                                             {
                                                 PlayFabClientAPI.GetLeaderboardAroundPlayer(request, OnGetAroundSuccess, OnGetAroundError, request);
                                             })
                                            .Do(result => { })
                                            .DoOnError(error => { });

            return thrown;
        }

        /// <summary>
        /// These callbacks receive the responses to every pending request of their type; the Where
        /// filters in each observable sort them out.
        /// </summary>
        private void OnGetSuccess(GetLeaderboardResult result) { _onGetSuccess.OnNext(result); }
        private void OnGetError(PlayFabError error) { _onGetError.OnNext(error); }
        private void OnGetAroundSuccess(GetLeaderboardAroundPlayerResult result) { _onGetAroundSuccess.OnNext(result); }
        private void OnGetAroundError(PlayFabError error) { _onGetAroundError.OnNext(error); }

        public IObservable<UpdatePlayerStatisticsResult> SendLeaderboardScore(LeaderboardData leaderboard, int score)
        {
            // The score passes through leaderboard.ConvertScore before upload, so the stored value
            // may differ from the raw score.
            var request = new UpdatePlayerStatisticsRequest { Statistics = new() { new StatisticUpdate { StatisticName = leaderboard.Key, Value = leaderboard.ConvertScore(score) } } };

            // Same pattern as GetLeaderboard: the request is sent on subscribe, the first response
            // to it ends the stream, and errors arrive as PlayFabCustomError.
            var thrown = _onUpdateSuccess.Where(r => r.CustomData == request).Take(1).Merge(_onUpdateError.Where(e => e.CustomData == request).SelectMany<PlayFabError, UpdatePlayerStatisticsResult>(error => Observable.Throw<UpdatePlayerStatisticsResult>(new PlayFabCustomError(error)))).Take(1)
                                         .DoOnSubscribe(() =>
                                          {
                                              // Sent on subscribe, like the reads;
                                              // LeaderboardUpdater clears this key's cache before
                                              // sending and again on success.
                                              PlayFabClientAPI.UpdatePlayerStatistics(request, OnUpdateSuccess, OnUpdateError, request);
                                          })
                                         .Do(result => { })
                                         .DoOnError(error => { });

            return thrown;
        }

        private void OnUpdateSuccess(UpdatePlayerStatisticsResult result) => _onUpdateSuccess.OnNext(result);
        private void OnUpdateError(PlayFabError error) => _onUpdateError.OnNext(error);
    }
}
