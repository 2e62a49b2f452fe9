/*
 * Shows its ninja object once the game is Started and the clock reaches the spawn time the config
 * gives for this spawner's index. It hides the ninja when the game returns to NotStarted. The
 * index is exposed through IIndex, which NinjaWalkHandler reads from its parent to choose its
 * timing and leader role.
 */
using Minigames;
using Tools;
using Tools.Interfaces;
using UniRx;
using UnityEngine;

namespace NinjaKana
{
    public class NinjaSpawner : MonoBehaviour, IIndex
    {
        [SerializeField] private MinigameEvents _events;
        [SerializeField] private int _index;
        [SerializeField] private GameObject _ninjaObject;
        [SerializeField] private GameClock _clock;
        [SerializeField] private NinjaKanaConfig _config;

        private bool Spawned => _ninjaObject.activeSelf;
        public int Index => _index;

        private void Start()
        {
            _events.GameStateProperty
                .CombineLatest(_clock.ElapsedTimeMsProperty, (state, clock) => (state, clock))
                .Subscribe(tuple => OnGameStatusUpdated(tuple.state, tuple.clock))
                .AddTo(gameObject);
        }

        private void OnGameStatusUpdated(GameState state, double clock)
        {
            if (state == GameState.Started)
            {
                // The Spawned check keeps SetActive from running on every tick. Paused and
                // GameOver leave the ninja as it is.
                if (!Spawned && clock >= _config.GetNinjaSpawnTime(_index))
                {
                    SpawnNinja();
                }
            }
            else if (state == GameState.NotStarted)
            {
                HideNinja();
            }
        }

        private void SpawnNinja()
        {
            _ninjaObject.SetActive(true);
        }

        private void HideNinja()
        {
            _ninjaObject.SetActive(false);
        }
    }
}
