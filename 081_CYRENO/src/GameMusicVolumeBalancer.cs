/*
 * Adjusts the game music volume from what is on the UI stack and from whether voice lines are
 * playing. A change in stack size or all voices stopping triggers a full recheck in
 * RefreshVolumeStatus, while a voice starting switches straight to background mode. Subscriptions
 * live only while the component is enabled: OnEnable rebuilds them and OnDisable disposes them.
 */
using System;
using AudioTools;
using Tools;
using UIFlow;
using UniRx;
using UnityEngine;
using UnityEngine.Serialization;

public class GameMusicVolumeBalancer : MonoBehaviour
{
    /// <summary>
    /// Values passed to the music player's Fade while a battle or the lesson screen is open.
    /// </summary>
    private const float BattleModeFactor = 0.38f;
    private const float LessonModeFactor = 0.45f;
    
    [SerializeField] private UIScreenStack _stack;
    [SerializeField] private UIScreen _lessonScreen;
    [SerializeField] private UIScreenLayer _battleLayer;
    [SerializeField] private UIScreenLayer _fullScreenLayer;
    [SerializeField] private UIScreen _settingsScreen;
    
    private CompositeDisposable _disposable = new CompositeDisposable();

    private void OnEnable()
    {
        ListenToScreenChanges();
    }

    private void OnDisable()
    {
        _disposable?.Dispose();
    }

    private void OnDestroy()
    {
        _disposable?.Dispose();
    }

    private void ListenToScreenChanges()
    {
        // Disposing any previous set first keeps a re-enable from doubling the subscriptions.
        _disposable?.Dispose();
        _disposable = new CompositeDisposable();
        // Passing true also emits the current count on subscribe, so the volume is set right away.
        _stack.Stack.ObserveCountChanged(true)
            .Subscribe(_ => RefreshVolumeStatus()).AddTo(_disposable);
        AudioEvents.Instance.OnVoiceStarted.Subscribe(_ => OnVoiceStarted()).AddTo(_disposable);
        AudioEvents.Instance.OnAllVoiceStopped.Subscribe(_ => OnVoiceStopped()).AddTo(_disposable);
    }

    private void RefreshVolumeStatus()
    {
        // Checks run in priority order: settings, battle, lesson, full-screen layer, running
        // voice, then default. With settings open over a battle, for example, the default volume
        // wins.
        if (IsSettingsOpened())
        {
            RestoreDefaultVolume();
            return;
        }
        
        if (IsBattleOpened())
        {
            StartBattleMode();
            return;
        }
        
         
        if (IsLessonOpened())
        {
            StartLessonMode();
            return;
        }

        if (AreAnyFullScreenOpened())
        {
            StartBackgroundMode();
            return;
        }

        if (IsAnyVoiceRunning())
        {
            StartBackgroundMode();
            return;
        }
        
        RestoreDefaultVolume();
    }

    private void RestoreDefaultVolume()
    { 
        SingletonFromAsset<GameMusicPlayer>.Instance?.RestoreDefaultVolume();
    }

    private void StartBackgroundMode()
    {
        SingletonFromAsset<GameMusicPlayer>.Instance?.StartBackgroundMode();
    }

    private void StartBattleMode()
    {
        SingletonFromAsset<GameMusicPlayer>.Instance?.Fade(BattleModeFactor);
    }

    private void StartLessonMode()
    {
        SingletonFromAsset<GameMusicPlayer>.Instance?.Fade(LessonModeFactor);
    }

    private void OnVoiceStarted()
    {
        StartBackgroundMode();
    }

    private void OnVoiceStopped()
    {
        // Stopping every voice recomputes from the screens instead of restoring the default
        // directly, so an open battle keeps its faded volume.
        RefreshVolumeStatus();
    }

    private bool AreAnyFullScreenOpened()
    {
        return _stack.HasAnyScreenOfType(_fullScreenLayer);
    }

    private bool IsBattleOpened()
    {
        return _stack.HasAnyScreenOfType(_battleLayer);
    }

    private bool IsLessonOpened()
    {
        return _stack.Contains(_lessonScreen);
    }

    private bool IsSettingsOpened()
    {
        return _stack.Contains(_settingsScreen);
    }

    private bool IsAnyVoiceRunning()
    {
        return AudioEvents.Instance.CurrentVoicesRunningCount > 0;
    }
}
