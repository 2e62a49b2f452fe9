/*
 * Shows its content when the current game score equals the saved best score for the configured
 * minigame. It checks again on enable and whenever that minigame's entry in the saved scores
 * dictionary is added or replaced, and it filters out entries for other minigames.
 */
using System;
using UITools;
using UniRx;
using UnityEngine;

namespace Minigames.Views
{
    sealed class MinigameBestScoreIndicatorDisplayer : WidgetWithContent
    {
        [SerializeField]
        private GameScoreVariable _minigameScore = default;
        [SerializeField]
        private MinigameData _minigame      = default;
        [SerializeField]
        private MinigameSavedDataHolder _minigameSavedData = default;

        void Start()
        {
            _minigameSavedData.ScoresReactiveDict
                              .ObserveReplace()
                              .Where(entry => entry.Key == _minigame.Key)
                              .Subscribe(_ => RefreshView())
                              .AddTo(gameObject);

            // A minigame's first score enters the dictionary as an add and later scores arrive as
            // replacements, so both events are needed.
            _minigameSavedData.ScoresReactiveDict
                              .ObserveAdd()
                              .Where(entry => entry.Key == _minigame.Key)
                              .Subscribe(_ => RefreshView())
                              .AddTo(gameObject);
        }

        void OnEnable()
        {
            RefreshView();
        }

        private void RefreshView()
        {
            Show(ShouldBeDisplayed());
        }

        private bool ShouldBeDisplayed()
        {
            return _minigameScore.Value == _minigameSavedData.GetBestScore(_minigame.Key);
        }
    }
}
