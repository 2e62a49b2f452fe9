/*
 * When clicked, this button sets a reactive leaderboard variable to its own configured
 * leaderboard.
 */
using UnityEngine;

namespace PlayFabHelper.Views
{
    public class SelectLeaderboardButton : UITools.BasicButton
    {
        #region Editor
        [SerializeField]
        private LeaderboardData _leaderboard;
        [SerializeField]
        private ReactiveLeaderboardVariable _variable;
        #endregion

        protected override void ClickAction()
        {
            _variable.SetValue(_leaderboard);
        }
    }
}
