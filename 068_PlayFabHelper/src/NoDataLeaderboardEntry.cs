/*
 * Placeholder leaderboard row with caller-supplied texts, zero rank and score, key "-1", and never
 * the player; a rank change returns the same instance.
 */
using MVVM.Interfaces;
using Tools.Interfaces;

namespace PlayFabHelper
{
    public record NoDataLeaderboardEntry(string Name, string ScoreText, string RankText) : ILeaderboardEntry
    {
        public int Rank => 0;
        public int Score => 0;
        public string Key => "-1";
        public bool IsPlayer => false;

        public ILeaderboardEntry CopyWithNewRank(int rank) => (this);
    }
}
