using System.Linq;
using Minigames;
using PlayFabHelper;
using UnityEngine;

/// <summary>
/// Pairs each minigame with the leaderboard its scores are sent to.
/// </summary>
[CreateAssetMenu(menuName = "Scriptables/Mapping Minigame and Leaderboard")]
public class MinigameAndLeaderboardMappingData : ScriptableObject
{
    [SerializeField] private MappingData[] _mapping;

    /// <summary>
    /// Null when the minigame has no leaderboard.
    /// </summary>
    public string GetLeaderboardKey(string minigameKey)
    {
        var data = _mapping?.FirstOrDefault(m => m.Minigame != null && m.Minigame.Key == minigameKey);
        return data?.Leaderboard == null ? null : data.Leaderboard.Key;
    }

    public string[] GetMinigameLeaderboardKeys()
    {
        return _mapping == null
            ? new string[0]
            : _mapping.Where(m => m.Leaderboard != null).Select(m => m.Leaderboard.Key).ToArray();
    }

    [System.Serializable]
    private class MappingData
    {
        public MinigameData Minigame;
        public LeaderboardData Leaderboard;
    }
}
