/*
 * Shared event hub for one minigame. It holds the current GameState as a reactive property, which
 * replays its current value to new subscribers, and raises success, fail and clock-pause events
 * through subjects, which reach only subscribers already attached. State changes go through
 * SetState, while PauseGame and ResumeGame only move between Started and Paused.
 */
using System;
using UniRx;
using UnityEngine;

namespace Minigames
{
    [CreateAssetMenu(menuName = "Scriptables/Minigames/Minigame Events")]
    public class MinigameEvents : ScriptableObject
    {
        public IReadOnlyReactiveProperty<GameState> GameStateProperty => _gameStateProperty;
        public GameState CurrentState => _gameStateProperty.Value;
        public IObservable<Unit> OnSuccess => _onSuccess;
        public IObservable<Unit> OnFail => _onFail;
        public IObservable<float> OnPauseClock => _onPauseClock;

        private readonly ReactiveProperty<GameState> _gameStateProperty = new ReactiveProperty<GameState>(GameState.NotStarted);
        
        private readonly Subject<Unit> _onSuccess = new Subject<Unit>();
        private readonly Subject<Unit> _onFail = new Subject<Unit>();
        private readonly Subject<float> _onPauseClock = new Subject<float>();
        
        public void NotifyFail()
        {
            _onFail.OnNext(Unit.Default);
        }

        public void NotifySuccess()
        {
            _onSuccess.OnNext(Unit.Default);
        }
        
        public void ArriveOnGame()
        {
            SetState(GameState.NotStarted);
        }
        
        public void StartGame()
        {
            // Init is set before Started so that listeners filtering on Init, such as score
            // resets, run before the game counts as started.
            SetState(GameState.Init);
            SetState(GameState.Started);
        }
        
        public void SetState(GameState state)
        {
            _gameStateProperty.Value = state;
        }

        public void StopGame()
        {
            SetState(GameState.NotStarted);
        }

        public void LeaveGame()
        {
            SetState(GameState.Leaving);
        }

        public void PauseGame()
        {
            // Pausing from any state but Started is ignored, so a paused or finished game is not
            // paused again.
            if (_gameStateProperty.Value != GameState.Started) return;
            SetState(GameState.Paused);
        }

        public void ResumeGame()
        {
            if (_gameStateProperty.Value != GameState.Paused) return;
            SetState(GameState.Started);
        }

        public void GameOver()
        {
            var state = _gameStateProperty.Value = GameState.GameOver;
            SetState(state);
        }

        public void PauseClock(float duration)
        {
            _onPauseClock.OnNext(duration);
        }
    }
}
