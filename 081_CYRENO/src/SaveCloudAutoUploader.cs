/*
 * Uploads the save to the cloud automatically after gameplay progress changes. Once save data has
 * loaded, it merges change events from word due dates, quests, objectives, battle scores,
 * leaderboard scores and scene loads. It throttles them so that a burst gives a single upload
 * attempt. The attempt is dropped while an upload or download is running or the save is in
 * conflict. Each new save-data load replaces the previous event subscription through Switch.
 */
using System;
using Achievements;
using PlayFabHelper;
using Quests;
using SaveSystem;
using SceneTools;
using UniRx;
using UnityEngine;

sealed class SaveCloudAutoUploader : MonoBehaviour
{
    /// <summary>
    /// Quiet time required after the last change event. For example, events at 0 s and 1 s give one
    /// upload attempt at about 2.5 s.
    /// </summary>
    private const float ThrottleSec = 1.5f;
    private const float DelayAfterGameLoadedInSec = 0f;
    [SerializeField] private BaseCloudSaveData _cloudSaveData;
    [SerializeField] private LearningWordsSaveDataHolder _wordsSaveData;
    [SerializeField] private QuestSaveDataHolder _questSavedData;
    [SerializeField] private BattleSavedDataHolder _battleSavedData;
    [SerializeField] private PlayFabLeaderboardSaveDataHolder _leaderboardSaveData;

    /// <summary>
    /// Giving a SerialDisposable a new disposable disposes the previous one, so only the latest
    /// upload subscription stays alive. Both are disposed with the GameObject.
    /// </summary>
    private readonly SerialDisposable _uploadDisposable = new SerialDisposable();
    private readonly SerialDisposable _loadGameDisposable = new SerialDisposable();
    
    private void Awake()
    {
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
        if (_cloudSaveData.IsUploading.Value) return;
        if (_cloudSaveData.IsDownloading.Value) return;
        if (_cloudSaveData.IsInConflict) return;
        _uploadDisposable.Disposable = _cloudSaveData
           .UploadToTheCloud(force: false)
           .Subscribe(
               _ => OnAutoUploadDone(),
               OnAutoUploadException
            );
    }

    private void OnAutoUploadDone()
    {
    }
    
    private void OnAutoUploadException(Exception exception)
    {
    }
}
