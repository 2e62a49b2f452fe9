/*
 * Base asset whose subclasses build the list of NPC entries for a given leaderboard.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Tools;
using UnityEngine;

namespace PlayFabHelper
{
    public abstract class NPCLeaderboardScores : ScriptableObject
    {
        public abstract List<ILeaderboardEntry> GetLeaderboardEntries([NotNull] LeaderboardData leaderboard);
    }
}
