/*
 * On game over, sends an analytics event named after the minigame key, carrying the clock's
 * elapsed whole seconds.
 */
using Analytics;
using System;
using UniRx;
using UnityEngine;

namespace Minigames
{
    internal sealed class MinigameDurationLogger : MonoBehaviour
    {
        [SerializeField] private MinigameData _minigame;
        [SerializeField] private MinigameEvents _events;
        [SerializeField] private GameClock _clock;

        private void Start()
        {
            // Skipping the current state means a scene that is already in GameOver at Start logs
            // nothing.
            _events.GameStateProperty
             .SkipLatestValueOnSubscribe()
             .Where(state => state == GameState.GameOver)
             .Subscribe(_ => LogDuration())
             .AddTo(gameObject);
        }

        private void LogDuration()
        {
            // Example: key "maze" gives the event name "game_maze".
            string eventName = "game_" + _minigame.Key;
            AnalyticsManager.CurrentPlatform.LogEvent(eventName, _clock.ElapsedTimeSeconds);
        }
    }
}
