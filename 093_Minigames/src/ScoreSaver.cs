/*
 * When the game ends, saves the score as the best for this minigame if it beats the stored one,
 * except in zen mode.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace Minigames
{
    public class ScoreSaver : MonoBehaviour
    {
        [SerializeField] MinigameData _minigame;
        [SerializeField] GameScoreVariable _score;
        [SerializeField] MinigameSavedDataHolder _minigameSavedData;
        [SerializeField] MinigameEvents _events;

        [SerializeField] Optional<ZenModeReactiveVariable> _zenMode;

        void Start()
        {
            // Skipping the value emitted on subscribe means only a change to GameOver after Start
            // saves; a state already at GameOver does not.
            _events.GameStateProperty.SkipLatestValueOnSubscribe().Where(state => state == GameState.GameOver)
                .Subscribe(_ => SaveScore()).AddTo(gameObject);
        }

        void SaveScore()
        {
            if (_zenMode.Enabled && _zenMode.Value.Value) return;
            _minigameSavedData.SaveScoreIfBest(_minigame.Key, _score.Value, _minigame.IsHigherScoreBest);
        }
    }
}
