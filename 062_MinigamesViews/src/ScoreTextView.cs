/*
 * Shows the score as a bare number or, when _onlyShowNumber is false, inside the score text with
 * #VALUE replaced by the number. It updates on each score change until the object is destroyed.
 */
using Ralvizo.TextTools;
using Ralvizo.Tools;
using UniRx;
using UnityEngine;

namespace Minigames.Views
{
    internal sealed class ScoreTextView : BasicText
    {
        [SerializeField]
        private GameScoreVariable _score;

        [SerializeField]
        private bool _onlyShowNumber;

        [SerializeField]
        [Tooltip("Used only if showOnlyNumber is at false")]
        private GameText _scoreText;

        private void Start()
        {
            _score.Score.Subscribe(score => SetText(GetScoreText(score))).AddTo(gameObject);
        }

        private string GetScoreText(long score)
        {
            var scoreText = score.ToString();

            if (_onlyShowNumber)
            {
                return scoreText;
            }

            return _scoreText.Replace("#VALUE", scoreText);
        }
    }
}
