/*
 * Wraps the PlayFab client calls for reading a leaderboard, reading the window around the player
 * and posting a score. Each callback pair becomes a cold observable that emits one result and
 * completes, or fails with a PlayFabCustomError. Top-list reads go through a 120-second results
 * cache, which callers clear per statistic or entirely through MarkAsDirty; reads around the
 * player are never cached. Besides replying to its own subscriber, each callback also pushes its
 * result or error into a shared subject, so listeners on the update streams see the outcome of
 * every request.
 */
using System;
using PlayFab;
using PlayFab.ClientModels;
using UniRx;

namespace PlayFabHelper
{
    internal class PlayFabLeaderboardService
    {
        private readonly Subject<UpdatePlayerStatisticsResult> _onUpdateSuccess = new Subject<UpdatePlayerStatisticsResult>();
        private readonly Subject<PlayFabError> _onUpdateError = new Subject<PlayFabError>();

        public IObservable<PlayFabError> OnLeaderboardUpdatedError => _onUpdateError;
        public IObservable<UpdatePlayerStatisticsResult> OnLeaderboardUpdateSuccess => _onUpdateSuccess;

        private readonly Subject<PlayFabError> _onGetAroundError = new Subject<PlayFabError>();
        private readonly Subject<PlayFabError> _onGetError = new Subject<PlayFabError>();

        private readonly Subject<GetLeaderboardResult> _onGetSuccess = new Subject<GetLeaderboardResult>();
        private readonly Subject<GetLeaderboardAroundPlayerResult> _onGetAroundSuccess = new Subject<GetLeaderboardAroundPlayerResult>();


        /// <summary>
        /// Entries older than 120 seconds are discarded on their next lookup, overriding the
        /// handler's 60-second default.
        /// </summary>
        private readonly LeaderboardResultsCacheHandler _cache = new LeaderboardResultsCacheHandler(120);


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
            var cache = _cache.GetCachedResult(key, maxResults, startPosition);

            // A cache hit returns the stored result at once, without any network call.
            if(cache != default)
            {
                return Observable.Return(cache.Result);
            }

            var request = new GetLeaderboardRequest
            {
                MaxResultsCount = maxResults,
                StartPosition = startPosition,
                StatisticName = key,
            };

            // Each request receives only its own reply, even when other requests run at the same time.
            return Observable.Create<GetLeaderboardResult>(observer =>
                {
                    // The request starts at subscription, not when this method returns, so each
                    // subscription sends its own request.
                    PlayFabClientAPI.GetLeaderboard(request,
                        result => { OnGetSuccess(result); observer.OnNext(result); observer.OnCompleted(); },
                        error => { OnGetError(error); observer.OnError(new PlayFabCustomError(error)); });
                    // Disposing does not cancel the request, and its callback still feeds the
                    // shared subjects.
                    return Disposable.Empty;
                })
                .Do(result => { _cache.CacheValue(key, maxResults, startPosition, result); })
                .DoOnError(error => { });
        }

        public IObservable<GetLeaderboardAroundPlayerResult> GetLeaderboardAroundPlayer(string key, int maxResults)
        {
            var request = new GetLeaderboardAroundPlayerRequest
            {
                MaxResultsCount = maxResults,
                StatisticName = key
            };

            return Observable.Create<GetLeaderboardAroundPlayerResult>(observer =>
                {
                    PlayFabClientAPI.GetLeaderboardAroundPlayer(request,
                        result => { OnGetAroundSuccess(result); observer.OnNext(result); observer.OnCompleted(); },
                        error => { OnGetAroundError(error); observer.OnError(new PlayFabCustomError(error)); });
                    return Disposable.Empty;
                })
                .Do(result => { })
                .DoOnError(error => { });
        }

        private void OnGetSuccess(GetLeaderboardResult result)
        {
            _onGetSuccess.OnNext(result);
        }

        private void OnGetError(PlayFabError error)
        {
            _onGetError.OnNext(error);
        }

        private void OnGetAroundSuccess(GetLeaderboardAroundPlayerResult result)
        {
            _onGetAroundSuccess.OnNext(result);
        }

        private void OnGetAroundError(PlayFabError error)
        {
            _onGetAroundError.OnNext(error);
        }

        public IObservable<UpdatePlayerStatisticsResult> SendLeaderboardScore(LeaderboardData leaderboard, int score)
        {
            var request = new UpdatePlayerStatisticsRequest
            {
                Statistics = new System.Collections.Generic.List<StatisticUpdate>
                {
                    new()
                    {
                        StatisticName = leaderboard.Key,
                        Value = leaderboard.ConvertScore(score)
                    }
                }
            };

            return Observable.Create<UpdatePlayerStatisticsResult>(observer =>
                {
                    // Wrapping the error in PlayFabCustomError keeps the PlayFabError reachable
                    // for subscribers that check the exception type.
                    PlayFabClientAPI.UpdatePlayerStatistics(request,
                        result => { OnUpdateSuccess(result); observer.OnNext(result); observer.OnCompleted(); },
                        error => { OnUpdateError(error); observer.OnError(new PlayFabCustomError(error)); });
                    return Disposable.Empty;
                })
                .Do(result => { })
                .DoOnError(error => { });
        }

        private void OnUpdateSuccess(UpdatePlayerStatisticsResult result)
        {
            _onUpdateSuccess.OnNext(result);
        }

        private void OnUpdateError(PlayFabError error)
        {
            // Raised for every failed score post, whichever caller sent it.
            _onUpdateError.OnNext(error);
        }
    }
}
