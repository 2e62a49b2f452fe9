/*
 * Reports each unlock to analytics. It listens to the save holder's unlock stream, waits one
 * second after each event, then logs an "Achievement" event with the key, until the object is
 * destroyed.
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
            _savedData.OnAchievementUnlocked
                      .Delay(TimeSpan.FromSeconds(1))
                      .Subscribe(a => OnAchievementUnlocked(a.Key))
                      .AddTo(gameObject);
        }

        private void OnAchievementUnlocked(string key)
        {
            AnalyticsManager.CurrentPlatform.LogEvent("Achievement", key);
        }
    }
}
