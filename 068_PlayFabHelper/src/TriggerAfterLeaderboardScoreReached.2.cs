/*
 * Calls Trigger when the stored score for _leaderboard passes IsScoreBetter against
 * _scoreThreshold, checking at Start when enabled and after each score update for that
 * leaderboard.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

namespace PlayFabHelper
{
    /// <summary>
    /// Fires once after a score for a specified leaderboard has been reached.
    /// Speciall:  if a player performance is worst it doesn't fire
    /// </summary>
    internal sealed class TriggerAfterLeaderboardScoreReached : BaseTrigger
    {
        [SerializeField] private LeaderboardData _leaderboard;
        [SerializeField] private int _scoreThreshold;
        [SerializeField] private bool _triggerOnStartIfCompleted;
        [SerializeField] private PlayFabLeaderboardSaveDataHolder _savedData;

        void Start()
        {
            if (_triggerOnStartIfCompleted && IsScoreElligible())
            {
                // Returning here skips the subscription, so once the start check fires, no later
                // score update triggers this component.
                Trigger(null);
                return;
            }

            // Updates are filtered with == against the serialized leaderboard reference.
            _savedData
                .OnScoreUpdated.Where(t => t.leaderboard == _leaderboard)
                .Subscribe(t => { TriggerIfElligible(); })
                .AddTo(gameObject);
        }

        private bool IsScoreElligible()
        {
            // An unset score reads as 0 and is compared like any other value.
            var currentScore = _savedData.GetScore(_leaderboard);
            if (_leaderboard.IsScoreBetter(_scoreThreshold, currentScore, true))
            {
                return true;
            }

            return false;
        }

        private void TriggerIfElligible()
        {
            if (IsScoreElligible())
            {
                Trigger(null);
            }
        }
    }
}
