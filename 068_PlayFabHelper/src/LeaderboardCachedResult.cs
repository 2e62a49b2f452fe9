/*
 * Immutable record that pairs a PlayFab GetLeaderboardResult with a float Time value.
 */
using PlayFab.ClientModels;

namespace PlayFabHelper
{
    public record LeaderboardCachedResult(float Time, GetLeaderboardResult Result)
    {
    }
}
