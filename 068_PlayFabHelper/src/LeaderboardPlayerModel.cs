/*
 * Turns PlayFab leaderboard rows into immutable display entries. The From overloads fill in a
 * one-based rank and a fallback name. The record then exposes rank and score as text and flags the
 * local player's row.
 */
using System;
using JetBrains.Annotations;
using MVVM.Interfaces;
using PlayFab.ClientModels;
using Tools;
using Tools.Interfaces;

namespace PlayFabHelper
{
    public record LeaderboardPlayerModel(string Key, int Score, int Rank, string Name, Func<int, string> ScoreTextFormatter) : ILeaderboardEntry, IRank
    {
        private const string NoRank = "N/A";
        public const string LocalPlayerKey = "player";
        private const string DefaultName = "田中さん";

        /// <summary>
        /// Ranks of 0 or below show NoRank; rank 3 shows "#3".
        /// </summary>
        public string RankText => Rank > 0 ? $"#{Rank}" : NoRank;
        /// <summary>
        /// A score of exactly 0 shows NoRank and is never passed to the formatter.
        /// </summary>
        public string ScoreText => Score != 0 ? ScoreTextFormatter(Score) : NoRank;
        public bool DisplayBackground => IsPlayer;
        /// <summary>
        /// Matches either the signed-in PlayFab id or LocalPlayerKey, so an entry built locally
        /// with the key "player" is also highlighted.
        /// </summary>
        public bool IsPlayer => Key == PlayFabManager.Instance.PlayerId || Key == LocalPlayerKey;

        /// <summary>
        /// PlayFab positions start at 0, so Position 0 becomes rank 1.
        /// </summary>
        public static ILeaderboardEntry From([NotNull] PlayerLeaderboardEntry leaderboardEntry, string overrideName, Func<int, string> ScoreTextFormatter)
            => From(leaderboardEntry, leaderboardEntry.Position + 1, overrideName, ScoreTextFormatter);

        public static ILeaderboardEntry From([NotNull] PlayerLeaderboardEntry leaderboardEntry, Func<int, string> ScoreTextFormatter)
            => From(leaderboardEntry, leaderboardEntry.Position + 1, ScoreTextFormatter);

        /// <summary>
        /// A null or empty display name falls back to DefaultName.
        /// </summary>
        public static ILeaderboardEntry From([NotNull] PlayerLeaderboardEntry leaderboardEntry, int overrideRank, Func<int, string> ScoreTextFormatter)
            => From(leaderboardEntry, overrideRank, leaderboardEntry.DisplayName.IsNullOrEmpty() ? DefaultName : leaderboardEntry.DisplayName, ScoreTextFormatter);

        public static ILeaderboardEntry From([NotNull] PlayerLeaderboardEntry leaderboardEntry, int overrideRank, string overrideDisplayName, Func<int, string> ScoreTextFormatter)
        {
            return new LeaderboardPlayerModel(leaderboardEntry.PlayFabId, leaderboardEntry.StatValue, overrideRank, overrideDisplayName, ScoreTextFormatter);
        }

        /// <summary>
        /// Uses a with-expression, so the original record keeps its old rank.
        /// </summary>
        public ILeaderboardEntry CopyWithNewRank(int rank) => (this with { Rank = rank });
    }
}
