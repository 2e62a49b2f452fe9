/*
 * Uploads a score to one PlayFab leaderboard and shows a short popup for the outcome. Each score
 * is stored in local save data first, and it is sent only if the leaderboard accepts it as high
 * enough. The save data's dirty flag is cleared only after a successful upload. When enabled, a
 * score the save data reports as dirty is resent each time that data loads.
 */
using MicroMessages;
using PlayFab;
using PlayFab.ClientModels;
using Tools;
using UniRx;
using UnityEngine;

namespace PlayFabHelper
{
    public class LeaderboardUpdater : MonoBehaviour, IScoreUploader
    {
        [SerializeField]
        LeaderboardData _leaderboard = null;
        [SerializeField]
        private PlayFabLeaderboardSaveDataHolder _leaderboardSavedData = null;
        [SerializeField]
        private bool _checkRefreshOnStart = true;

        [SerializeField]
        private MicroMessageBlueprint _microMessage = null;

        [SerializeField]
        private bool _showSuccessMessage = true;
        [SerializeField]
        private GameText _successMessage = null;

        [Header("Error")]
        [SerializeField]
        private bool _showErrorMessage = true;
        [SerializeField]
        private GameText _errorMessage = null;
        [SerializeField]
        private GameText _unknownError = null;

        private void Start()
        {
            if(_checkRefreshOnStart)
            {
                ((SaveSystem.BasicSaveData)_leaderboardSavedData).OnDataLoaded.Subscribe(_ => OnLeaderboardSaveDataLoaded()).AddTo(gameObject);
            }
        }

        private void OnLeaderboardSaveDataLoaded()
        {
            if(_leaderboardSavedData.IsScoreDirty(_leaderboard))
            {
                SendScoreToLeaderboard(_leaderboardSavedData.GetScore(_leaderboard));
            }
        }

        public void SendScoreToLeaderboard(int score)
        {
            _leaderboardSavedData.UpdateScore(_leaderboard, score);

            // Low scores stay saved locally but never reach the server or clear the dirty flag.
            if(!_leaderboard.IsScoreHighEnoughToBeRegistered(score))
            {
                return;
            }

            // Cached pages are cleared both before sending and after success, so a page fetched
            // while the upload was in flight is not reused.
            PlayFabManager.Instance.MarkLeaderboardDirty(_leaderboard.Key);

            // Take(1) ends the subscription after the single reply, and AddTo drops it if this
            // object is destroyed first.
            PlayFabManager.Instance.SendLeaderboardScore(_leaderboard, score)
                .Take(1)
                .Subscribe(OnSendSuccess, OnSendError)
                .AddTo(gameObject);
        }

        private void OnSendError(System.Exception exception)
        {
            if(!_showErrorMessage)
            {
                return;
            }

            MicroMessageManager.Instance.Create(_microMessage)
                .SetText(GetErrorMessage(exception))
                .SetTextColor(Color.red)
                .Show(2f);
        }

        private string GetErrorMessage(System.Exception exception)
        {
            if(exception is PlayFabCustomError customError)
            {
                // The #ERROR placeholder gets the PlayFab error code when the exception wraps one,
                // and the generic unknown-error text otherwise.
                return _errorMessage.Replace("#ERROR", customError.PlayFabError.Error.ToString());
            }
            return _errorMessage.Replace("#ERROR", (string)_unknownError);
        }

        private void OnSendSuccess(UpdatePlayerStatisticsResult result)
        {
            if(result == null)
            {
                return;
            }

            // Clearing the flag stops the next save-data load from resending this score.
            _leaderboardSavedData.MarkLeaderboardScoreAsDirty(_leaderboard, false);
            PlayFabManager.Instance.MarkLeaderboardDirty(_leaderboard.Key);

            if(_showSuccessMessage)
            {
                MicroMessageManager.Instance.Create(_microMessage)
                    .SetText((string)_successMessage)
                    .SetTextColor(Color.green)
                    .Show(2f);
            }
        }

        public void UploadScore(int score)
        {
            SendScoreToLeaderboard(score);
        }
    }
}
