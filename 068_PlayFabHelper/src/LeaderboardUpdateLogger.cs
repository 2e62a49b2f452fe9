/*
 * Reports each failed leaderboard update to analytics as a LeaderboardUpdateFail event carrying
 * the PlayFab error code. The subscription lasts as long as this GameObject.
 */
using Analytics;
using PlayFab;
using UniRx;
using UnityEngine;

namespace PlayFabHelper
{
    internal sealed class LeaderboardUpdateLogger : MonoBehaviour
    {
        private void Start()
        {
            // Error handling
            PlayFabManager.Instance.OnLeaderboardUpdatedError.Subscribe(LogError).AddTo(gameObject);
        }

        private void LogError(PlayFabError error)
        {
            AnalyticsManager.CurrentPlatform.LogEvent("LeaderboardUpdateFail", error.Error.ToString());
        }
    }
}
