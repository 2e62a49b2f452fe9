/*
 * Base asset type whose subclasses build a list of entries for a given leaderboard.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PlayFabHelper
{
    public abstract class NPCLeaderboardScores : ScriptableObject
    {
        public abstract List<ILeaderboardEntry> GetLeaderboardEntries(LeaderboardData leaderboard);
    }
}
