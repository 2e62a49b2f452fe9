/*
 * Sends an analytics event with the PlayFab error code each time the manager reports a failed
 * leaderboard update, for as long as this object lives.
 */
using Analytics;
using UniRx;
using UnityEngine;

namespace PlayFabHelper
{
    internal sealed class LeaderboardUpdateLogger : MonoBehaviour
    {
        private void Start()
        {
            PlayFabManager.Instance.OnLeaderboardUpdatedError.Subscribe(LogError).AddTo(gameObject);
        }

        private void LogError(PlayFab.PlayFabError error)
        {
            AnalyticsManager.CurrentPlatform.LogEvent("LeaderboardUpdateFail", error.Error.ToString());
        }
    }
}
