/*
 * Asset-backed reactive variable holding a LeaderboardData.
 */
using Tools;
using UnityEngine;

namespace PlayFabHelper
{
    [CreateAssetMenu(menuName = "PlayFab/Reactive Leaderboard Variable")]
    public class ReactiveLeaderboardVariable : ReactiveVariable<LeaderboardData>
    {
    }
}
