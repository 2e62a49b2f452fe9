/*
 * Immutable view model for one leaderboard, holding its title, key, image, top entries and an
 * optional player entry. Length counts the top entries and is zero when that list is null or
 * empty.
 */
using System.Collections.Generic;
using Tools;
using Tools.Interfaces;
using UnityEngine;

namespace PlayFabHelper
{
    public record LeaderboardModel(string Title, string Key, Sprite Image, List<ILeaderboardEntry> TopPlayers, ILeaderboardEntry Player = null) : ITitle, IKey, IImage
    {
        public int Length => TopPlayers.IsNullOrEmpty()
                                 ? 0
                                 : TopPlayers.Count;
    }
}
