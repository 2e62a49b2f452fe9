/*
 * A shared asset that carries a minigame's state and its answer and clock signals between
 * components. State changes all go through one reactive property, so subscribers get the current
 * state at once and then each new value. Success, fail and clock-pause are fire-and-forget
 * subjects that store no value. Pause only acts from Started, and resume only acts from Paused.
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
            // Passing through Init first lets listeners that filter on Init, such as the score
            // reset, run before the game reports Started.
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
            // Pausing from any other state, for example NotStarted or GameOver, is ignored.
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
            _gameStateProperty.Value = GameState.GameOver;
            SetState(GameState.GameOver);
        }

        public void PauseClock(float duration)
        {
            // Passes the requested pause length to any listener; this asset keeps no clock of its
            // own.
            _onPauseClock.OnNext(duration);
        }

        readonly ReactiveProperty<GameState> _gameStateProperty = new ReactiveProperty<GameState>(GameState.NotStarted);
        readonly Subject<Unit> _onSuccess = new Subject<Unit>();
        readonly Subject<Unit> _onFail = new Subject<Unit>();
        readonly Subject<float> _onPauseClock = new Subject<float>();
    }

    /// <summary>
    /// The order of members fixes their underlying integer values, which Unity uses when it
    /// serializes enum fields.
    /// </summary>
    public enum GameState
    {
        NotStarted,
        Paused,
        Started,
        GameOver,
        Init,
        Leaving
    }
}
