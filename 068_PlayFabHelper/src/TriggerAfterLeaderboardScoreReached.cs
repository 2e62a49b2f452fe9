/*
 * Fires its trigger once the saved score for one leaderboard passes a threshold, judged by the
 * leaderboard's IsScoreBetter. Optionally it fires immediately at Start if the score already
 * qualifies. It then skips listening for updates. Otherwise it checks after every score update for
 * that leaderboard.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

namespace PlayFabHelper
{
    internal sealed class TriggerAfterLeaderboardScoreReached : BaseTrigger
    {
        [SerializeField]
        private LeaderboardData _leaderboard;

        [SerializeField]
        private int _scoreThreshold;

        [SerializeField]
        private bool _triggerOnStartIfCompleted;

        [SerializeField]
        private PlayFabLeaderboardSaveDataHolder _savedData;

        private void Start()
        {
            if (_triggerOnStartIfCompleted && IsScoreElligible())
            {
                Trigger(null);
                return;
            }
            // Every qualifying update fires again, so this can trigger more than once.
            _savedData.OnScoreUpdated.Where(t => t.leaderboard == _leaderboard).Subscribe(t => TriggerIfElligible()).AddTo(gameObject);
        }

        private bool IsScoreElligible()
        {
            // A leaderboard with no score is checked as score 0.
            int score = _savedData.GetScore(_leaderboard);
            return _leaderboard.IsScoreBetter(_scoreThreshold, score, true); 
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
