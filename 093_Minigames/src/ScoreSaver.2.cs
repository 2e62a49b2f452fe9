/*
 * When the game reaches GameOver, saves the score if it beats the stored best for this minigame,
 * except in zen mode.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace Minigames
{
    public class ScoreSaver : MonoBehaviour
    {
        [SerializeField] private MinigameData _minigame;
        
        [SerializeField] private GameScoreVariable _score;
        [SerializeField] private MinigameSavedDataHolder _minigameSavedData;
        [SerializeField] private MinigameEvents _events;
        [SerializeField] private Optional<ZenModeReactiveVariable> _zenMode;

        private void Start()
        {
            _events.GameStateProperty
                .SkipLatestValueOnSubscribe()
                .Where(state => state == GameState.GameOver)
                .Subscribe(_ => SaveScore())
                .AddTo(gameObject);
        }

        private void SaveScore()
        {
            if (_zenMode.Enabled && _zenMode.Value.Value)
            {
                return;
            }
            _minigameSavedData.SaveScoreIfBest(_minigame.Key, _score.Value, _minigame.IsHigherScoreBest);
        }

    }
}
