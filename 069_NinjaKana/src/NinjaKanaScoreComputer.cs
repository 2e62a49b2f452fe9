/*
 * Adds points to the game score on each minigame success. The increment starts from the configured
 * base score, is scaled by a multiplier from the pool size and maximum, floored at the minimum per
 * kana, multiplied by the combo when it is at least 1, and truncated to int; zen mode gives zero.
 */
using Minigames;
using System;
using Tools;
using UniRx;
using UnityEngine;

namespace NinjaKana
{
    public class NinjaKanaScoreComputer : MonoBehaviour
    {
        [SerializeField]
        private GameScoreVariable _score;

        [SerializeField]
        private NinjaKanaConfig _config;

        [SerializeField]
        private NinjaKanaPool _kanaPool;

        [SerializeField]
        private MinigameEvents _events;

        [SerializeField]
        private GameComboVariable _combo;

        [SerializeField]
        private ZenModeReactiveVariable _zenMode;

        private void Start()
        {
            _events.OnSuccess
                .Subscribe(_ => OnSuccess())
                .AddTo(gameObject);
        }

        private void OnSuccess()
        {
            _score.Increment(GetScoreIncrement());
        }

        /// <summary>
        /// Compute the score to attribute regarding the size of the kana pool
        /// </summary>
        private int GetScoreIncrement()
        {
            if (_zenMode.Value)
            {
                return 0;
            }

            float score = _config.BaseKanaScore;

            // The multiplier is also told whether the kana selection is Custom.
            score *= _config.GetScoreMultiplier(_kanaPool.Length, _kanaPool.MaxKana, NinjaKanaOptions.Instance.KanaSelectionOption.Value == NinjaKanaOptions.KanaSelection.Custom);
            score = Mathf.Max(score, _config.MinScorePerKana);

            // A combo of 0 leaves the score unscaled instead of zeroing it; base 10, multiplier
            // 1.5 and combo 3 give 45 when the minimum is below 15.
            if (_combo.Value >= 1)
            {
                score *= _combo.Value;
            }

            // The cast truncates, so 12.9 becomes 12.
            return (int)score;
        }
    }
}
