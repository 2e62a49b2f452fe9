/*
 * Editor-created asset holding a reactive LeaderboardData value, with all behaviour inherited from
 * ReactiveVariable.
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
