/*
 * On GameOver, uploads the score through a sibling IScoreUploader, but only when the score is
 * positive, saved data reports it as the best for this minigame, and zen mode is off.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

namespace Minigames
{
    [RequireComponent(typeof(IScoreUploader))]
    public class MinigameScoreUploader : MonoBehaviour
    {
        [SerializeField] private MinigameData _minigame;
        [SerializeField] private MinigameSavedDataHolder _savedData;
        [SerializeField] private MinigameEvents _events;
        [SerializeField] private GameScoreVariable _score;
        
        private IScoreUploader _updater;
        [SerializeField] private Optional<ZenModeReactiveVariable> _zenMode;

        private void Awake()
        {
            // Fetched in Awake so it is ready before the Start subscription can deliver GameOver.
            _updater = GetComponent<IScoreUploader>();
        }

        private void Start()
        {
            _events.GameStateProperty
                .Where(state => state == GameState.GameOver)
                .Subscribe(_ => OnGameOver())
                .AddTo(gameObject);
        }

        private void OnGameOver()
        {
            // Zen mode counts only when the optional reference is enabled and its variable is
            // true.
            if (_zenMode.Enabled && _zenMode.Value.Value)
            {
                return;
            }
            if (_savedData.IsBestScore(_minigame.Key, _score.Value, _minigame.IsHigherScoreBest) && _score.Value > 0)
            {
                _updater.UploadScore(_score.Value);
            }
        }
    }
}
