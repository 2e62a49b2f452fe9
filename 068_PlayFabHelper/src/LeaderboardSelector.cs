/*
 * Implements a trigger that, when fired, makes its configured leaderboard the current one by
 * writing it into a shared reactive variable, so anything observing that variable sees the change.
 */
using Tools;
using UnityEngine;

namespace PlayFabHelper
{
    internal sealed class LeaderboardSelector : MonoBehaviour, ITriggerable
    {
        [SerializeField]
        private LeaderboardData _leaderboard;

        [SerializeField]
        private ReactiveLeaderboardVariable _currentLeaderboard;

        // ReSharper disable once MemberCanBePrivate.Global
        public bool HasNoEffect()
        {
            // Always reports an effect, even when the variable already holds this leaderboard.
            return false;
        }

        // ReSharper disable once MemberCanBePrivate.Global
        public void Trigger(GameObject source)
        {
            _currentLeaderboard.SetValue(_leaderboard);
        }
    }
}
