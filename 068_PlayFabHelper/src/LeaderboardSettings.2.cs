/*
 * Editor-created settings asset that exposes a single top-result count, ten unless changed.
 */
using UnityEngine;

namespace PlayFabHelper
{
    [CreateAssetMenu(menuName = "PlayFab/Leaderboard Settings")]
    public class LeaderboardSettings : ScriptableObject
    {
        [SerializeField]
        private int _topResult = 10;
        public int TopResult => _topResult;
    }
}
