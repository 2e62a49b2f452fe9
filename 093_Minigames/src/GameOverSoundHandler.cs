/*
 * Each time the minigame state becomes GameOver, plays the configured game-over sound on the
 * sibling AudioSource.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace Minigames
{
    [RequireComponent(typeof(AudioSource))]
    public class GameOverSoundHandler : MonoBehaviour
    {
        [SerializeField] private GameSound _gameOverSound;
        [SerializeField] private MinigameEvents _events;

        private AudioSource _audioSource;

        private void Awake()
        {
            // Fetched before subscribing so the callback has it. RequireComponent ensures the
            // component is present.
            _audioSource = GetComponent<AudioSource>();

            _events.GameStateProperty
                .Where(state => state == GameState.GameOver)
                .Subscribe(_ => _audioSource.PlayGameSound(_gameOverSound, true))
                .AddTo(gameObject);
        }
    }
}
