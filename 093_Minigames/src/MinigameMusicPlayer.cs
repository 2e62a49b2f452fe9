/*
 * Switches the shared music player between the intro and running tracks as the game state changes.
 * It drops to background mode when the game is paused or over, and stops both tracks on leave.
 * Subscribing to the state property runs the handler once with the current state at Start.
 */
using AudioTools;
using Tools;
using UniRx;
using UnityEngine;

namespace Minigames
{
    public class MinigameMusicPlayer : MonoBehaviour
    {
        [SerializeField] AssetReferenceAudio _gameRunningMusic;
        [SerializeField] AssetReferenceAudio _gameIntroMusic;
        [SerializeField] MinigameEvents _events;

        void Start()
        {
            _events.GameStateProperty.Subscribe(OnGameStateChanged).AddTo(gameObject);
        }

        void OnGameStateChanged(GameState state)
        {
            switch (state)
            {
                case GameState.NotStarted:
                    // Stopping the running track before starting the intro covers a return to
                    // NotStarted after StopGame or after a finished game.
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
                    // Init has no case, so the brief Init step in StartGame changes nothing before
                    // Started plays the running track.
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
