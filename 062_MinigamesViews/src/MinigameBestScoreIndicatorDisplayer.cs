/*
 * Shows an indicator when the current score equals the saved best score for this minigame. It
 * rechecks on enable and when the saved scores add or replace this minigame's key; a change to the
 * current score alone does not refresh it.
 */
using Ralvizo.Minigames.Data;
using Ralvizo.UITools;
using UniRx;
using UnityEngine;

namespace Minigames.Views
{
    internal sealed class MinigameBestScoreIndicatorDisplayer : WidgetWithContent
    {
        [SerializeField]
        private GameScoreVariable _minigameScore;

        [SerializeField]
        private MinigameData _minigame;

        [SerializeField]
        private MinigameSavedDataHolder _minigameSavedData;

        private void Start()
        {
            _minigameSavedData.ScoresReactiveDict.ObserveReplace().Where(entry => entry.Key == _minigame.Key)
                .Subscribe(_ => RefreshView()).AddTo(gameObject);
            _minigameSavedData.ScoresReactiveDict.ObserveAdd().Where(entry => entry.Key == _minigame.Key)
                .Subscribe(_ => RefreshView()).AddTo(gameObject);
        }

        private void OnEnable()
        {
            RefreshView();
        }

        private void RefreshView()
        {
            var shouldBeDisplayed = ShouldBeDisplayed();
            Show(shouldBeDisplayed);
        }

        private bool ShouldBeDisplayed()
        {
            var minigameScore = _minigameScore.Value;
            var bestPanelScore = _minigameSavedData.GetBestScore(_minigame.Key);

            // Exact equality: a score of 120 against a best of 120 shows the indicator, and 119
            // hides it.
            return minigameScore == bestPanelScore;
        }
    }
}
