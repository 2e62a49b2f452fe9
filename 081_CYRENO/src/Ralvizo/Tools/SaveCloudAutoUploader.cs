/*
 * Uploads the save to the cloud after gameplay changes. Once SaveManager reports loaded data, it
 * merges word due-date changes, quest and objective completions, battle score and leaderboard
 * updates and scene loads. A burst of these is throttled into one upload attempt 1.5 seconds after
 * the last event. Each new data load switches to a fresh merged stream and drops the old one.
 */
using Ralvizo.Quests;
using Ralvizo.SaveSystem;
using Ralvizo.SceneTools;
using PlayFabHelper;
using System;
using UniRx;
using UnityEngine;

namespace Ralvizo.Tools
{
    internal sealed class SaveCloudAutoUploader : MonoBehaviour
    {
        private const float ThrottleSec = 1.5f;
        private const float DelayAfterGameLoadedInSec = 0f;

        [SerializeField] private BaseCloudSaveData _cloudSaveData;

        [SerializeField] private LearningWordsSaveDataHolder _wordsSaveData;
        [SerializeField] private QuestSaveDataHolder _questSavedData;
        [SerializeField] private BattleSavedDataHolder _battleSavedData;
        [SerializeField] private PlayFabLeaderboardSaveDataHolder _leaderboardSaveData;

        /// <summary>
        /// Assigning a new disposable disposes the previous one, so only the latest upload
        /// subscription stays alive.
        /// </summary>
        private readonly SerialDisposable _uploadDisposable = new SerialDisposable();
        private readonly SerialDisposable _loadGameDisposable = new SerialDisposable();

        private void Awake()
        {
            // Tied to the GameObject so both subscriptions end when it is destroyed.
            _uploadDisposable.AddTo(gameObject);
            _loadGameDisposable.AddTo(gameObject);
        }

        private void Start()
        {
            SaveManager.Instance.OnDataLoaded
                .Delay(TimeSpan.FromSeconds(DelayAfterGameLoadedInSec))
                .Select(_ => AutoSaveObservable())
                .Switch()
                .Subscribe(_ => AutoUploadAttempt())
                .AddTo(gameObject);
        }

        private IObservable<Unit> AutoSaveObservable()
        {
            // Skip(1) drops the first scene-load notification each new merged subscription
            // receives. Throttle waits for 1.5 quiet seconds, so five quick events cause one
            // attempt.
            return Observable.Merge(
                _wordsSaveData.OnDueDateChanged.AsUnitObservable(),
                _questSavedData.OnQuestCompleted.AsUnitObservable(),
                _questSavedData.OnObjectiveCompleted.AsUnitObservable(),
                _battleSavedData.OnBattleScoreUpdated.AsUnitObservable(),
                _leaderboardSaveData.OnScoreUpdated.AsUnitObservable(),
                SceneLoader.Instance.OnSceneLoaded.Skip(1).AsUnitObservable()
                )
                .Throttle(TimeSpan.FromSeconds(ThrottleSec));
        }

        private void AutoUploadAttempt()
        {
            // Skipped while an upload or download runs or a conflict is pending; the next
            // throttled event tries again.
            if (_cloudSaveData.IsUploading.Value || _cloudSaveData.IsDownloading.Value || _cloudSaveData.IsInConflict)
            {
                return;
            }

            _uploadDisposable.Disposable = _cloudSaveData.UploadToTheCloud(false)
                .Subscribe(_ => OnAutoUploadDone(), OnAutoUploadException);
        }

        private void OnAutoUploadDone()
        {
        }

        private void OnAutoUploadException(Exception exception)
        {
        }
    }
}
