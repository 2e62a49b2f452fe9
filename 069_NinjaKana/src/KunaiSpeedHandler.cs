/*
 * Keeps a kunai moving left at a speed based on its spawn time, using its Rigidbody2D. When the
 * game state or the spawn time changes, it stops the kunai on GameOver or Paused and reapplies the
 * speed on Started. NotStarted leaves the current velocity unchanged. The subscription lives only
 * while the object is enabled, so pooled kunai stop listening.
 */
using System;
using Minigames;
using UniRx;
using UnityEngine;

namespace NinjaKana
{
    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(KunaiHandler))]
    public class KunaiSpeedHandler : MonoBehaviour
    {
        [SerializeField] private NinjaKanaConfig _config;
        [SerializeField] private MinigameEvents _events;
        
        private IDisposable _enableDisposable;

        private Rigidbody2D _rb;
        private KunaiHandler _kunaiHandler;

        private void Awake()
        {
            _rb = GetComponent<Rigidbody2D>();
            _kunaiHandler = GetComponent<KunaiHandler>();
        }

        private void OnEnable()
        {
            // Sets a velocity at once from whatever spawn time is stored now, before any state
            // notification arrives.
            InitSpeed(_kunaiHandler.SpawnTime.Value);
                
            // CombineLatest emits again when Init changes SpawnTime, so a reused kunai picks up
            // its new speed while the game is Started.
            _enableDisposable = _events.GameStateProperty
                .CombineLatest(_kunaiHandler.SpawnTime, (state, time) => (state, time))
                .Subscribe(t => OnGameStateChanged(t.state, t.time));
        }

        private void OnGameStateChanged(GameState state, long time)
        {
            if (state == GameState.GameOver || state == GameState.Paused)
            {
                Stop();
            }
            else if (state == GameState.Started)
            {
                InitSpeed(time);
            }
        }

        private void InitSpeed(long time)
        {
            // A kunai spawned at 10000 ms gets 0.6 + 10 × 0.01 = 0.7 with default config, which
            // gives an x velocity of -0.7.
            _rb.linearVelocity = new Vector2(GetXSpeed(time), 0);
        }

        private void Stop()
        {
            _rb.linearVelocity = Vector2.zero;
        }

        private void OnDisable()
        {
            _enableDisposable?.Dispose();
        }

        private float GetXSpeed(long time)
        {
            return -_config.GetKanaSpeed(time);
        }
    }
}
