/*
 * Adds points to the game score on each success event from MelreRoEvents, using the current step,
 * combo and word pool size. It stores the step of the latest non-intruder success. An intruder
 * success counts as a first find while that stored step is below the current one.
 */
using Minigames;
using Tools;
using UniRx;
using UnityEngine;

namespace MelreRo
{
    [RequireComponent(typeof(KanjiNotesDataContainer))]
    public class MelreRoScoreComputer : MonoBehaviour
    {
        [SerializeField]
        GameConfig _gameConfig;
        [SerializeField]
        GameScoreVariable _score;
        [SerializeField]
        GameComboVariable _combo;
        [SerializeField]
        WordPool _wordPool;
        [SerializeField]
        IntReactiveVariable _currentStep;
        [SerializeField]
        ZenModeReactiveVariable _zenMode;

        /// <summary>
        /// This is the step of the most recent non-intruder success. It stays 0 until the first
        /// one.
        /// </summary>
        int _maxStepNonIntruderSuccess;

        void Start()
        {
            MelreRoEvents.Instance.OnSuccess
                .Subscribe(s => OnSuccess(s.Item1))
                .AddTo(gameObject);
        }

        void OnSuccess(IKanjiNote kanji)
        {
            var isFirstIntruderFind = false;
            if (!kanji.IsIntruder())
            {
                _maxStepNonIntruderSuccess = _currentStep.Value;
            }
            else
            {
                //understand if it's the first time the intruder is successfull
                if (_maxStepNonIntruderSuccess < _currentStep.Value)
                {
                    isFirstIntruderFind = true;
                }
            }

            var score = GetScoreOnSuccess(isFirstIntruderFind, _currentStep.Value);
            _score.Increment(score);
        }

        int GetScoreOnSuccess(bool isFirstIntruder, int step)
        {
            // In zen mode every success scores 0.
            if (_zenMode.Value)
                return 0;

            float score = _gameConfig.BaseSuccessScore;

            score += step * _gameConfig.BaseSuccessStepBonus;

            if (isFirstIntruder)
                score += _gameConfig.IntruderFirstBonusScore;

            // Example: base 10, step bonus 2, step 3, no intruder bonus, combo 2 and a pool of 5
            // words give (10 + 6) × 2 × 5 = 160. A combo below 1 leaves the sum unmultiplied.
            if (_combo.Value >= 1)
                score *= _combo.Value;

            score *= _wordPool.Value.Length;


            // Any fractional part is truncated toward zero.
            return (int)score;
        }
    }
}
