/*
 * Stores the best local score per leaderboard key plus the set of keys flagged dirty, and saves
 * both as an array of key, score and dirty entries. UpdateScore is the entry point: it keeps a new
 * score only when it beats the stored one, marks that key dirty, which saves, and then publishes
 * the score and leaderboard on OnScoreUpdated. MarkLeaderboardScoreAsDirty can also be called with
 * false to clear the flag, which saves as well.
 */
using System;
using System.Collections.Generic;
using SaveSystem;
using Tools;
using UniRx;
using UnityEngine;

namespace PlayFabHelper
{
    /// <summary>
    /// Holds the local scores for every leaderboard
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/PlayFab/Save/Leaderboard")]
    public class PlayFabLeaderboardSaveDataHolder : JsonBasedSaveData<SerializablePlayFabLeaderboardSavedData>
    {
        private readonly Dictionary<string, int> _scores = new Dictionary<string, int>();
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

            // Missing keys read as 0, so an unset score and a stored 0 look the same here;
            // HasScore tells them apart.
            return 0;
        }

        public bool HasScore(LeaderboardData leaderboard)
        {
            return _scores.ContainsKey(leaderboard.Key);
        }

        public void UpdateScore(LeaderboardData leaderboard, int score)
        {
            // The first score for a key is always stored because TryGetValue fails and skips the
            // comparison; later ones must pass IsScoreBetter against the previous value.
            if (_scores.TryGetValue(leaderboard.Key, out var previousScore)
                && !leaderboard.IsScoreBetter(previousScore, score, false))
            {
                return;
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

            // Saves on every call, even when the flag was already in the requested state.
            Save();
        }

        #region Save/load/clear

        public bool IsScoreDirty(LeaderboardData leaderboardData)
        {
            return _dirtyLeaderboards.Contains(leaderboardData.Key);
        }

        public override void Load(SerializablePlayFabLeaderboardSavedData data)
        {
            // Entries are merged into the current dictionary without clearing it, and a key
            // repeated in the array keeps its last score.
            if (data.E.IsNullOrEmpty())
            {
                return;
            }

            foreach (var scores in data.E)
            {
                _scores[scores.K] = scores.S;
                if (scores.D)
                {
                    _dirtyLeaderboards.Add(scores.K);
                }
            }
        }

        protected override SerializablePlayFabLeaderboardSavedData ToSerializableData()
        {
            // Array order follows dictionary enumeration, and each key appears once.
            var completed = new SerializablePlayFabLeaderboardData[_scores.Count];
            var index = 0;
            foreach (var previousScore in _scores)
            {
                completed[index] = new SerializablePlayFabLeaderboardData
                {
                    K = previousScore.Key,
                    S = previousScore.Value,
                    D = _dirtyLeaderboards.Contains(previousScore.Key)
                };
                index++;
            }

            return new SerializablePlayFabLeaderboardSavedData
            {
                E = completed
            };
        }

        protected override void ClearContent()
        {
            _scores.Clear();
            _dirtyLeaderboards.Clear();
        }
        
        #endregion
    }
}
