/*
 * On game over, uploads the score through a sibling IScoreUploader component, but only when the
 * score beats the saved best and is positive, and not in zen mode.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace Minigames
{
    [RequireComponent(typeof(IScoreUploader))]
    public class MinigameScoreUploader : MonoBehaviour
    {
        [SerializeField] MinigameData _minigame;
        [SerializeField] MinigameSavedDataHolder _savedData;
        [SerializeField] MinigameEvents _events;
        [SerializeField] GameScoreVariable _score;

        IScoreUploader _updater;

        [SerializeField] Optional<ZenModeReactiveVariable> _zenMode;

        void Awake()
        {
            _updater = GetComponent<IScoreUploader>();
        }

        void Start()
        {
            // The current value is not skipped, so a state that is already GameOver when Start
            // runs also leads to an upload.
            _events.GameStateProperty.Where(state => state == GameState.GameOver)
                .Subscribe(_ => OnGameOver()).AddTo(gameObject);
        }

        void OnGameOver()
        {
            // Zen mode only counts when the optional is enabled and its variable holds true.
            if (_zenMode.Enabled && _zenMode.Value.Value) return;
            if (_savedData.IsBestScore(_minigame.Key, _score.Value, _minigame.IsHigherScoreBest)
                && _score.Value > 0)
                _updater.UploadScore(_score.Value);
        }
    }
}
