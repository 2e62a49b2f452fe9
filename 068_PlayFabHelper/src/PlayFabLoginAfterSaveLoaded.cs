/*
 * Logs in to PlayFab a configurable number of seconds after each save-load notification. When
 * _onlyIfHasLeaderboardScore is set, it does so only if some leaderboard score exists locally.
 */
using System;
using Analytics;
using Analytics.Enums;
using SaveSystem;
using Tools;
using UniRx;
using UnityEngine;

namespace PlayFabHelper
{
    internal sealed class PlayFabLoginAfterSaveLoaded : MonoBehaviour
    {
        [Header("Optional")]
        [SerializeField]
        private bool _onlyIfHasLeaderboardScore;

        [SerializeField]
        private PlayFabLeaderboardSaveDataHolder _leaderboardSaveData;

        [SerializeField]
        private float _delaySec = 2;

        private void Start()
        {
            // Subscriptions are tied to the GameObject and are disposed when it is destroyed.
            SaveManager.Instance.OnDataLoaded.Delay(TimeSpan.FromSeconds(_delaySec)).Subscribe(_ =>
            {
                LoginToPlayFabIfNeeded();
            }).AddTo(gameObject);
        }

        private void LoginToPlayFabIfNeeded()
        {
            // _leaderboardSaveData is read only when this option is enabled.
            if (_onlyIfHasLeaderboardScore && !_leaderboardSaveData.HasScores)
            {
                return;
            }
            PlayFabManager.Instance.LoginIfNeeded().Subscribe().AddTo(gameObject);
        }
    }
}
