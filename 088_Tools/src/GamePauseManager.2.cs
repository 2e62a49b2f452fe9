/*
 * Pauses and resumes the game by zeroing Time.timeScale and pausing AudioListener. The state is
 * exposed as a reactive flag plus separate pause and resume streams. PauseGame does nothing when
 * the game is already paused, and ResumeGame does nothing when it is already running.
 */
using System;
using UnityEngine;
using UniRx;

namespace Tools
{
    public class GamePauseManager
    {
        private static GamePauseManager _instance;
        public static GamePauseManager Instance => _instance ??= new GamePauseManager();

        private float _lastTimeScale = 1;
        public IReadOnlyReactiveProperty<bool> IsPaused => _isPaused;
        private readonly ReactiveProperty<bool> _isPaused = new(false);
        private readonly Subject<Unit> _onGamePaused = new();
        private readonly Subject<Unit> _onGameResumed = new();

        public IObservable<Unit> OnGamePaused => _onGamePaused;
        public IObservable<Unit> OnGameResumed => _onGameResumed;

        public void PauseGame()
        {
            // Without this guard, a second pause would save 0 as _lastTimeScale, and the later
            // resume would leave time stopped.
            if (_isPaused.Value)
                return;

            _lastTimeScale = Time.timeScale;
            Time.timeScale = 0;
            AudioListener.pause = true;
            // The flag is set before OnGamePaused fires, so subscribers to that stream already
            // read IsPaused as true.
            _isPaused.Value = true;
            _onGamePaused.OnNext(Unit.Default);
        }

        public void ResumeGame()
        {
            if (!_isPaused.Value)
                return;

            Time.timeScale = _lastTimeScale;
            AudioListener.pause = false;
            _isPaused.Value = false;
            _onGameResumed.OnNext(Unit.Default);
        }
    }
}
