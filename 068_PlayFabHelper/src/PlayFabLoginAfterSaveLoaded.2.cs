/*
 * Waits for SaveManager to report loaded data, then after _delaySec seconds asks PlayFabManager to
 * log in if needed, optionally only when some leaderboard score is stored locally.
 */
using System;
using PlayFab.ClientModels;
using SaveSystem;
using Tools;
using UniRx;
using UnityEngine;

namespace PlayFabHelper
{
    /// <summary>
    /// Login after you check that the saved leaderboards scores are loaded
    /// </summary>
    internal sealed class PlayFabLoginAfterSaveLoaded : MonoBehaviour
    {
        [SerializeField] private float _delaySec = 2;
        [Header("Optional")] [SerializeField] private bool _onlyIfHasLeaderboardScore;
        [SerializeField] private PlayFabLeaderboardSaveDataHolder _leaderboardSaveData;

        void Start()
        {
            // AddTo ties the subscription to this GameObject, so it is disposed when the object is
            // destroyed; each OnDataLoaded emission schedules another login check.
            Singleton<SaveManager>
                .Instance.OnDataLoaded.Delay(TimeSpan.FromSeconds(_delaySec))
                .Subscribe(_ => { LoginToPlayFabIfNeeded(); })
                .AddTo(gameObject);
        }

        private void LoginToPlayFabIfNeeded()
        {
            if (_onlyIfHasLeaderboardScore && !_leaderboardSaveData.HasScores)
            {
                return;
            }

            PlayFabManager.Instance
                .LoginIfNeeded()
                .Subscribe()
                .AddTo(gameObject);
        }
    }
}
