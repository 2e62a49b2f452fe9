/*
 * Shows the game score for as long as the GameObject lives, either as the bare number or placed
 * into the configured score text.
 */
using Tools;
using TextTools;
using UniRx;
using UnityEngine;

namespace Minigames.Views
{
    sealed class ScoreTextView : BasicText
    {
        [SerializeField]
        private GameScoreVariable _score         = default;
        [SerializeField]
        private bool         _onlyShowNumber = false;
        [SerializeField, Tooltip("Used only if showOnlyNumber is at false")]
        private GameText     _scoreText      = default;

        void Start()
        {
            _score.Score.Subscribe(score => SetText(GetScoreText(score))).AddTo(gameObject);
        }

        string GetScoreText(long score)
        {
            string textValue = score.ToString();

            if (_onlyShowNumber)
            {
                return textValue;
            }
            // For example, a score of 120 asks the score text to put "120" in place of "#VALUE".
            return _scoreText.Replace("#VALUE", textValue);
        }
    }
}
