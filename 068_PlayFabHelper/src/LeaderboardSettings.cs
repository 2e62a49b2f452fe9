/*
 * Asset exposing a serialized top-result count, which defaults to 10.
 */
using UnityEngine;

namespace PlayFabHelper
{
    [CreateAssetMenu(menuName = "PlayFab/Leaderboard Settings")]
    public class LeaderboardSettings : ScriptableObject
    {
        public int TopResult => _topResult;

        [SerializeField] private int _topResult = 10;
    }
}
