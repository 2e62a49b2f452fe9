/*
 * Switches music on the shared GameMusicPlayer as the minigame state changes: intro music before
 * start, running music while started, background mode when paused or over, and both tracks stopped
 * when leaving. Because the state is a reactive property, the handler also runs once at Start with
 * the current state.
 */
using AudioTools;
using Tools;
using UniRx;
using UnityEngine;

namespace Minigames
{
    public class MinigameMusicPlayer : MonoBehaviour
    {
        [SerializeField] private AssetReferenceAudio _gameRunningMusic;
        [SerializeField] private AssetReferenceAudio _gameIntroMusic;
        [SerializeField] private MinigameEvents _events;

        private void Start()
        {
            _events.GameStateProperty
                .Subscribe(OnGameStateChanged)
                .AddTo(gameObject);
        }

        private void OnGameStateChanged(GameState state)
        {
            // Init has no case, so music set at NotStarted keeps playing through Init until
            // Started.
            switch (state)
            {
                case GameState.NotStarted:
                    GameMusicPlayer.Instance.Stop(_gameRunningMusic);
                    GameMusicPlayer.Instance.PlayMusic(_gameIntroMusic);
                    GameMusicPlayer.Instance.RestoreDefaultVolume();
                    break;
                case GameState.Started:
                    GameMusicPlayer.Instance.RestoreDefaultVolume();
                    GameMusicPlayer.Instance.PlayMusic(_gameRunningMusic);
                    break;
                case GameState.Paused:
                case GameState.GameOver:
                    GameMusicPlayer.Instance.StartBackgroundMode();
                    break;
                case GameState.Leaving:
                    GameMusicPlayer.Instance.Stop(_gameRunningMusic);
                    GameMusicPlayer.Instance.Stop(_gameIntroMusic);
                    GameMusicPlayer.Instance.RestoreDefaultVolume();
                    break;
            }
        }
    }
}
