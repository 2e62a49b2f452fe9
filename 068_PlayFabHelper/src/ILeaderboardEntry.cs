using MVVM.Interfaces;
using Tools.Interfaces;

namespace PlayFabHelper
{
    /// <summary>
    /// One row of a leaderboard screen: a server player, the local player, an NPC or a placeholder.
    /// </summary>
    public interface ILeaderboardEntry : IKey, IName, IScoreText, IRankText
    {
        int Rank { get; }
        int Score { get; }
        bool IsPlayer { get; }

        ILeaderboardEntry CopyWithNewRank(int rank);
    }
}
