/*
 * Keeps leaderboard query results in memory, keyed by statistic key, result count and start
 * position, and drops them once they are older than a set number of seconds or when marked dirty.
 */
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFabHelper
{
    internal class LeaderboardResultsCacheHandler
    {
        private readonly float _cacheDuration;
        /// <summary>
        /// Entries expire only when looked up, so stale ones stay here until they are read or
        /// cleared.
        /// </summary>
        private readonly Dictionary<(string, int, int), LeaderboardCachedResult> _cache = new();

        public LeaderboardResultsCacheHandler(float cacheDurationLimitSec = 60f)
        {
            _cacheDuration = cacheDurationLimitSec;
        }

        public void SetDirty(string key)
        {
            var keys = _cache.Keys.Where(k => k.Item1 == key);

            // The keys are copied to an array first, because removing from a dictionary while
            // enumerating it throws.
            foreach (var key1 in keys.ToArray())
            {
                _cache.Remove(key1);
            }
        }

        public void SetDirty()
        {
            _cache.Clear();
        }

        public LeaderboardCachedResult GetCachedResult(string key, int results, int position)
        {
            if(!_cache.ContainsKey((key, results, position)))
            {
                return null;
            }

            var cache = _cache[(key, results, position)];

            // With a 60-second limit, an entry cached at 10s and read at 71s gives 61 > 60, so it
            // is removed and null is returned.
            if(Time.fixedUnscaledTime - cache.Time > _cacheDuration)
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
