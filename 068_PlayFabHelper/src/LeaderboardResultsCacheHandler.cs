/*
 * Caches GetLeaderboard results per statistic key, result count and start position, and expires
 * each one by its age in Time.fixedUnscaledTime. Callers can drop the entries for one key or clear
 * everything.
 */
using System.Linq;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFabHelper
{
    internal class LeaderboardResultsCacheHandler
    {
        private readonly float _cacheDuration;
        /// <summary>
        /// The same statistic queried with a different count or start position is stored as a
        /// separate entry.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<(string key, int results, int position), LeaderboardCachedResult> _cache = new();

        public LeaderboardResultsCacheHandler(float cacheDurationLimitSec = 60)
        {
            _cacheDuration = cacheDurationLimitSec;
        }

        public void SetDirty(string key)
        {
            // Clean all cached data that match the key
            var dirtyKeys = _cache.Keys.Where(k => k.key == key).ToArray();

            // The keys were first copied into an array, because removing from the dictionary while
            // enumerating its Keys would throw.
            foreach (var (_, results, position) in dirtyKeys)
            {
                _cache.Remove((key, results, position));
            }
        }

        public void SetDirty()
        {
            _cache.Clear();
        }

        public LeaderboardCachedResult GetCachedResult(string key, int results, int position)
        {
            if (!_cache.ContainsKey((key, results, position))) { return null; }
            var result = _cache[(key, results, position)];

            // With the default 60 seconds, an entry stored at time 10 is served until time 70 and
            // removed on the first lookup after that; expired entries that are never looked up
            // stay until cleared.
            if (Time.fixedUnscaledTime - result.Time > _cacheDuration)
            {
                _cache.Remove((key, results, position));
                return null;
            }

            return _cache[(key, results, position)];
        }

        public void CacheValue(string key, int results, int position, GetLeaderboardResult result)
        {
            _cache[(key, results, position)] = new LeaderboardCachedResult(Time.fixedUnscaledTime, result);
        }
    }
}
