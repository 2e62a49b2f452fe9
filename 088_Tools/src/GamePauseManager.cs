/*
 * Pauses and resumes the game through one shared instance by zeroing Time.timeScale and pausing
 * audio. It exposes the state as a reactive property plus paused and resumed events.
 */
using System;
using UniRx;
using UnityEngine;

namespace Tools {
public class GamePauseManager
{
    private static GamePauseManager _instance;
    public static GamePauseManager Instance => _instance ??= new GamePauseManager();

    private readonly ReactiveProperty<bool> _isPaused = new(false);
    public IReadOnlyReactiveProperty<bool> IsPaused => _isPaused;

    public IObservable<Unit> OnGamePaused => _onGamePaused;
    private readonly Subject<Unit> _onGamePaused = new();

    public IObservable<Unit> OnGameResumed => _onGameResumed;
    private readonly Subject<Unit> _onGameResumed = new();
    
    /// <summary>
    /// The time scale in effect before the last pause, restored on resume.
    /// </summary>
    private float _lastTimeScale = 1f;

    public void PauseGame()
    {
        // This guard stops a second pause from saving 0 as the scale to restore.
        if (_isPaused.Value) return;

        // For example, a scale of 0.5 is saved here, set to 0 below, and restored to 0.5 by
        // ResumeGame.
        _lastTimeScale = Time.timeScale;
        
        Time.timeScale = 0f;
        AudioListener.pause = true;
        // The state is updated before the event fires, so subscribers read IsPaused as true.
        _isPaused.Value = true;

        _onGamePaused.OnNext(Unit.Default);
    }

    public void ResumeGame()
    {
        if (!_isPaused.Value) return;

        Time.timeScale = _lastTimeScale;
        AudioListener.pause = false;
        _isPaused.Value = false;
        
        _onGameResumed.OnNext(Unit.Default);
    }
}
}
