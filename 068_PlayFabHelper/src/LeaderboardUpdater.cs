/*
 * Uploads a score to one leaderboard and shows a short coloured message about the outcome. Each
 * score is first saved locally and is sent only if the leaderboard accepts it as high enough. On
 * success the local dirty flag is cleared. When enabled, Start waits for the save data to load and
 * resends the saved score if it is still marked dirty.
 */
using System;
using MicroMessages;
using PlayFab;
using SaveSystem;
using Tools;
using UniRx;
using UnityEngine;

namespace PlayFabHelper
{
    public class LeaderboardUpdater : MonoBehaviour, IScoreUploader
    {
        [SerializeField] private LeaderboardData _leaderboard;
        [SerializeField] private PlayFabLeaderboardSaveDataHolder _leaderboardSavedData;
        [SerializeField] private bool _checkRefreshOnStart = true;

        [SerializeField] private MicroMessageBlueprint _microMessage;
        [SerializeField] private GameText _successMessage;
        [SerializeField] private GameText _errorMessage;
        [SerializeField] private GameText _unknownError;
        [SerializeField] private bool _showSuccessMessage = true;

        [Header("Error")]
        [SerializeField] private bool _showErrorMessage = true;

        private void Start()
        {
            if (_checkRefreshOnStart)
            {
                // Subscribes instead of checking at once, since the dirty flag is only meaningful
                // after the save data has loaded; the subscription ends with this GameObject.
                _leaderboardSavedData.OnDataLoaded.Subscribe(_ => OnLeaderboardSaveDataLoaded()).AddTo(gameObject);
            }
        }

        private void OnLeaderboardSaveDataLoaded()
        {
            // If the local save is dirty, we push its value
            if (_leaderboardSavedData.IsScoreDirty(_leaderboard))
            {
                SendScoreToLeaderboard(_leaderboardSavedData.GetScore(_leaderboard));
            }
        }

        public void SendScoreToLeaderboard(int score)
        {
            // Keep a copy of the score in case something goes wrong and we need to retry later
            _leaderboardSavedData.UpdateScore(_leaderboard, score);

            // A score the leaderboard rejects stays only in the local save, and no request is
            // sent.
            if (!_leaderboard.IsScoreHighEnoughToBeRegistered(score))
            {
                return; // We don't do anything
            }

            // Drops the cached pages for this key before sending, so a read made during the upload
            // goes to the server; the cache is cleared again on success.
            PlayFabManager.Instance.MarkLeaderboardDirty(_leaderboard.Key);

            // Take(1) ends the subscription after the first response to this request.
            PlayFabManager.Instance.SendLeaderboardScore(_leaderboard, score)
                          .Take(1)
                          .Subscribe(OnSendSuccess, OnSendError)
                          .AddTo(gameObject);
        }

        private void OnSendError(Exception exception)
        {
            if (!_showErrorMessage) { return; }

            MicroMessageManager.Instance.Create(_microMessage)
                               .SetText(GetErrorMessage(exception))
                               .SetTextColor(Color.red)
                               .Show(2);
        }

        private string GetErrorMessage(Exception exception)
        {
            if (exception is PlayFabCustomError customException)
            {
                // Only PlayFabCustomError carries a PlayFab error code, and its enum name replaces
                // #ERROR in the message.
                return _errorMessage.Replace("#ERROR", customException.PlayFabError.Error.ToString());
            }

            // Any other exception puts the generic unknown-error text in place of #ERROR.
            return _errorMessage.Replace("#ERROR", _unknownError);
        }

        private void OnSendSuccess(PlayFab.ClientModels.UpdatePlayerStatisticsResult result)
        {
            // On a null result nothing is cleared, so the score stays dirty and can be resent on a
            // later load.
            if (result == null) { return; }

            // Cleanup the score
            _leaderboardSavedData.MarkLeaderboardScoreAsDirty(_leaderboard, false);

            // Cleanup the cache
            PlayFabManager.Instance.MarkLeaderboardDirty(_leaderboard.Key);

            if (_showSuccessMessage)
            {
                MicroMessageManager.Instance.Create(_microMessage)
                              .SetText(_successMessage)
                              .SetTextColor(Color.green)
                              .Show(2);
            }
        }

        /// <summary>
        /// IScoreUploader entry point; it behaves exactly like SendScoreToLeaderboard.
        /// </summary>
        public void UploadScore(int score)
        {
            SendScoreToLeaderboard(score);
        }
    }
}
