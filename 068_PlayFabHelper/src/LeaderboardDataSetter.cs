/*
 * On Start, writes the serialized leaderboard asset into the shared reactive variable, passing
 * false as the second argument.
 */
using UnityEngine;

namespace PlayFabHelper
{
    public class LeaderboardDataSetter : MonoBehaviour
    {
        [SerializeField]
        private LeaderboardData _leaderboard;

        [SerializeField]
        private ReactiveLeaderboardVariable _variable;

        private void Start()
        {
            _variable.SetValue(_leaderboard, false);
        }
    }
}
