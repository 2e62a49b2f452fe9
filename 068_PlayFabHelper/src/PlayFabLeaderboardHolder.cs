/*
 * Keeps, per leaderboard key, the player's best local score and whether that score still has to be
 * sent to PlayFab, and saves both as JSON. UpdateScore accepts a score only if the leaderboard
 * judges it better than the stored one. An accepted score is marked dirty and saved, then
 * published on OnScoreUpdated. Senders clear the dirty mark through MarkLeaderboardScoreAsDirty
 * once the server has the score, which also saves.
 */
using System;
using System.Collections.Generic;
using SaveSystem;
using Tools;
using UniRx;
using UnityEngine;

namespace PlayFabHelper
{
    [CreateAssetMenu(menuName = "Scriptables/PlayFab/Save/Leaderboard")]
    public class PlayFabLeaderboardSaveDataHolder : JsonBasedSaveData<SerializablePlayFabLeaderboardSavedData>
    {
        /// <summary>
        /// Best score per leaderboard key.
        /// </summary>
        private readonly Dictionary<string, int> _scores = new Dictionary<string, int>();
        /// <summary>
        /// Keys whose score has not yet been confirmed as sent.
        /// </summary>
        private readonly HashSet<string> _dirtyLeaderboards = new HashSet<string>();

        private readonly Subject<(int score, LeaderboardData leaderboard)> _onScoreUpdated = new Subject<(int score, LeaderboardData leaderboard)>();

        public IObservable<(int score, LeaderboardData leaderboard)> OnScoreUpdated => _onScoreUpdated;

        public bool HasScores => _scores.Count > 0;

        public int GetScore(LeaderboardData leaderboard)
        {
            if (_scores.TryGetValue(leaderboard.Key, out var score))
            {
                return score;
            }
            // Zero stands in for a missing score, so use HasScore to tell "no score" from a real
            // zero.
            return 0;
        }

        public bool HasScore(LeaderboardData leaderboard)
        {
            return _scores.ContainsKey(leaderboard.Key);
        }

        public void UpdateScore(LeaderboardData leaderboard, int score)
        {
            // The first score for a key is always accepted; later ones must pass IsScoreBetter
            // against the stored value.
            if (_scores.TryGetValue(leaderboard.Key, out var currentScore))
            {
                if (!leaderboard.IsScoreBetter(currentScore, score))
                {
                    return;
                }
            }
            _scores[leaderboard.Key] = score;
            MarkLeaderboardScoreAsDirty(leaderboard, true);
            _onScoreUpdated.OnNext((score, leaderboard));
        }

        public void MarkLeaderboardScoreAsDirty(LeaderboardData leaderboard, bool isDirty)
        {
            if (isDirty && !IsScoreDirty(leaderboard))
            {
                _dirtyLeaderboards.Add(leaderboard.Key);
            }
            else if (!isDirty && IsScoreDirty(leaderboard))
            {
                _dirtyLeaderboards.Remove(leaderboard.Key);
            }
            // Saves even when the dirty state did not change.
            Save(); //Since this method can complete leaderboard sendings, save right away
        }

        public bool IsScoreDirty(LeaderboardData leaderboardData)
        {
            return _dirtyLeaderboards.Contains(leaderboardData.Key);
        }

        public override void Load(SerializablePlayFabLeaderboardSavedData data)
        {
            // An absent or empty entry array leaves the current scores untouched.
            if (data.E == null || data.E.IsNullOrEmpty())
            {
                return;
            }
            // Entries are merged into the existing dictionary, and a later duplicate key
            // overwrites an earlier one.
            foreach (var savedleaderboard in data.E)
            {
                _scores[savedleaderboard.K] = savedleaderboard.S;
                if (savedleaderboard.D)
                {
                    _dirtyLeaderboards.Add(savedleaderboard.K);
                }
            }
        }

        protected override SerializablePlayFabLeaderboardSavedData ToSerializableData()
        {
            // Only keys with a score are written, so a dirty mark on a key without a score is not
            // saved.
            var data = new SerializablePlayFabLeaderboardData[_scores.Count];
            int idx = 0;
            foreach (var keyValuePair in _scores)
            {
                data[idx] = new SerializablePlayFabLeaderboardData { K = keyValuePair.Key, S = keyValuePair.Value, D = _dirtyLeaderboards.Contains(keyValuePair.Key) };
                idx += 1;
            }

            return new SerializablePlayFabLeaderboardSavedData { E = data };
        }

        protected override void ClearContent()
        {
            _scores.Clear();
            _dirtyLeaderboards.Clear();
        }
    }

    [Serializable]
    public class SerializablePlayFabLeaderboardSavedData
    {
        public SerializablePlayFabLeaderboardData[] E; //Entries
    }

    [Serializable]
    public class SerializablePlayFabLeaderboardData
    {
        public string K; //Key
        public int S; //Score
        public bool D; //Dirty

        public override string ToString()
        {
            return JsonFileHelper.Serialize(this);
        }
    }
}
