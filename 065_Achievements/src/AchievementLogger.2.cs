/*
 * Sends an analytics event named "Achievement" with the key each time the save-data holder reports
 * an unlock.
 */
using System;
using Analytics;
using UniRx;
using UnityEngine;

namespace Achievements
{
    internal sealed class AchievementLogger : MonoBehaviour
    {
        [SerializeField]
        private AchievementSaveDataHolder _savedData;

        private void Start()
        {
            // Each unlock is logged one second later; AddTo ends the subscription when this object
            // is destroyed, dropping events still waiting on the delay.
            _savedData
                .OnAchievementUnlocked
                .Delay(TimeSpan.FromSeconds(1f))
                .Subscribe(a => OnAchievementUnlocked(a.Key))
                .AddTo(gameObject);
        }

        private void OnAchievementUnlocked(string key)
        {
            AnalyticsManager
                .CurrentPlatform
                .LogEvent("Achievement", key);
        }
    }
}
