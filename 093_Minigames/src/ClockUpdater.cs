/*
 * Advances the shared game clock by frame time while the minigame is in the Started state, resets
 * it on Init, and supports temporary clock freezes. State changes and pause requests both write
 * _running. A pause turns running back on through a timer held in a serial disposable, and any
 * later state change cancels that timer. Zen mode, when assigned and on, stops counting without
 * touching _running.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

namespace Minigames
{
    public class ClockUpdater : MonoBehaviour
    {
        [SerializeField] private GameClock _clock;
        [SerializeField] private MinigameEvents _events;

        [SerializeField] private Optional<ZenModeReactiveVariable> _zenMode;

        /// <summary>
        /// Holds the current pause timer. Assigning a new one disposes the previous one, so
        /// overlapping pauses restart from the latest duration.
        /// </summary>
        private readonly SerialDisposable _pauseDisposable = new SerialDisposable();

        private bool _running;

        private void Awake()
        {
            // Binds the pending timer to the GameObject's lifetime so it is disposed along with
            // it.
            _pauseDisposable.AddTo(gameObject);
        }

        private void Start()
        {
            _clock.Reset();

            _events.GameStateProperty
                .Subscribe(OnGameStateChanged)
                .AddTo(gameObject);

            _events.OnPauseClock
                .Subscribe(OnPauseClock)
                .AddTo(gameObject);
        }

        private void Update()
        {
            if (!_running)
            {
                return;
            }

            if (_zenMode.Enabled && _zenMode.Value.Value)
            {
                return;
            }

            _clock.IncrementInSeconds(Time.deltaTime);
        }

        private void OnGameStateChanged(GameState gameState)
        {
            // Cancels any pending pause timer first. Otherwise it could set _running back to true
            // after the game has left Started.
            _pauseDisposable.Disposable?.Dispose();

            if (gameState == GameState.Init)
            {
                _clock.Reset();
            }

            _running = gameState == GameState.Started;
        }

        private void OnPauseClock(float durationSec)
        {
            _running = false;

            // Example: a 3 s pause stops the clock, then restarts it 3 s later unless a state
            // change arrives first.
            _pauseDisposable.Disposable = Observable
                .Timer(TimeSpan.FromSeconds(durationSec))
                .Subscribe(_ => _running = true);
        }
    }
}
