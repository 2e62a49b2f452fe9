/*
 * When triggered, writes the serialized LeaderboardData into the shared
 * ReactiveLeaderboardVariable asset, so anything reading that variable sees this leaderboard as
 * current; HasNoEffect always reports false.
 */
using Tools;
using UnityEngine;

namespace PlayFabHelper
{
    /// <summary>
    /// Changes the current leaderboards in ReactiveLeaderboardVariable (ScriptableObject).
    /// </summary>
    internal sealed class LeaderboardSelector : MonoBehaviour, ITriggerable
    {
        [SerializeField] private LeaderboardData _leaderboard;

        [SerializeField]
        private ReactiveLeaderboardVariable _currentLeaderboard;

        public bool HasNoEffect() => false;

        public void Trigger(GameObject source)
        {
            _currentLeaderboard.SetValue(_leaderboard);
        }
    }
}
