/*
 * A read either returns the cached result at once or returns a stream that sends GetUserData for
 * one key when subscribed, ends on the first success or error, and stores a success with its
 * arrival time. Errors reach subscribers as PlayFabCustomError. A write drops that key's cache
 * entry, then sends UpdateUserData when subscribed.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UniRx;
using UnityEngine;

namespace PlayFabHelper {
    /// <summary>
    /// Reads and writes player data (key/value records). A read may be answered from the last
    /// result got for the same player and key when it is younger than cacheRefreshSec; a negative
    /// value always asks the server.
    /// </summary>
    internal class PlayFabPlayerDataService {
        private readonly Subject<GetUserDataResult> _onGetSuccess = new Subject<GetUserDataResult>();
        private readonly Subject<PlayFabError> _onGetError = new Subject<PlayFabError>();
        private readonly Subject<UpdateUserDataResult> _onUpdateSuccess = new Subject<UpdateUserDataResult>();
        private readonly Subject<PlayFabError> _onUpdateError = new Subject<PlayFabError>();
        /// <summary>
        /// Keyed by "playerId/key"; the float is Time.unscaledTime when the result arrived.
        /// </summary>
        private readonly Dictionary<string, (float time, GetUserDataResult result)> _cache = new Dictionary<string, (float, GetUserDataResult)>();

        public IObservable<GetUserDataResult> GetPlayerData(string playerId, string key, float cacheRefreshSec) {
            string cacheKey = playerId + "/" + key;
            // Example: with cacheRefreshSec 5 and a result stored at 10 s, at 14 s the age 4 is
            // under 5 and the cached result returns; at 15 s the server is asked again. Zero never
            // hits the cache, since the age is never below 0.
            if (cacheRefreshSec >= 0 && _cache.TryGetValue(cacheKey, out var cached) && Time.unscaledTime - cached.time < cacheRefreshSec) {
                return Observable.Return(cached.result);
            }

            return _onGetSuccess
                .Take(1)
                .Merge(_onGetError.SelectMany((error) => Observable.Throw<GetUserDataResult>(
                    new PlayFabCustomError(error))))
                .Take(1)
                .DoOnSubscribe(() => {
                    PlayFabClientAPI.GetUserData(new GetUserDataRequest {
                            PlayFabId = playerId,
                            Keys = new List<string> { key }
                        },
                        result => _onGetSuccess.OnNext(result),
                        error => _onGetError.OnNext(error));
                })
                .Do(result => _cache[cacheKey] = (Time.unscaledTime, result));
        }

        public IObservable<UpdateUserDataResult> UpdatePlayerData(string playerId, string key, string value, bool isPublic) {
            // The written value replaces any cached read of this key.
            _cache.Remove(playerId + "/" + key);
            return _onUpdateSuccess
                .Take(1)
                .Merge(_onUpdateError.SelectMany((error) => Observable.Throw<UpdateUserDataResult>(
                    new PlayFabCustomError(error))))
                .Take(1)
                .DoOnSubscribe(() => {
                    // No PlayFabId is sent: the client call writes the logged-in player, so
                    // playerId only picks the cache entry dropped above.
                    PlayFabClientAPI.UpdateUserData(new UpdateUserDataRequest {
                            Data = new Dictionary<string, string> { { key, value } },
                            Permission = isPublic ? UserDataPermission.Public : UserDataPermission.Private
                        },
                        result => _onUpdateSuccess.OnNext(result),
                        error => _onUpdateError.OnNext(error));
                });
        }
    }
}
