/*
 * Holds tuning values for a minigame and turns a step number into note generation parameters. Zen
 * mode, read from a shared reactive variable, overrides the step: it always uses the maximum note
 * count and hides intruder clues. Otherwise the note count grows with the step up to a cap,
 * intruders appear from a threshold step as a fraction of that count, and the remaining flags
 * switch on at their own threshold steps.
 */
using UnityEngine;
using Minigames;
using Tools;

namespace MelreRo
{
    [CreateAssetMenu(menuName = "Scriptables/MelreRo/Config")]
    public class GameConfig : ScriptableObject
    {
        [Header("Notes number")]

        [SerializeField]
        private int _initElements = 6;

        [SerializeField]
        private int _maxElements = 12;

        [SerializeField]
        private float _elementsIncrementPerStep = 1f;

        [Header("Intruders")]

        [SerializeField]
        private int _intrudersAllowedStep = 5;

        [SerializeField]
        private int _removeIntruderClueStep = 10;

        [SerializeField]
        private int _intrudersNotNecessaryWordsStep = 12;

        [SerializeField, Range(0, 1)]
        private float _intrudersMaxPrc = 0.25f;

        [Header("Notes generation Misc")]

        [SerializeField]
        private int _allowMoreThanTwoWordsCombination = 5;

        [SerializeField]
        private int _complexAlgoStep = 10;

        [Header("Score")]

        [SerializeField]
        private float _baseSuccessScore = 10f;
        public float BaseSuccessScore => _baseSuccessScore;

        [SerializeField]
        private float _intruderFirstBonus = 10f;
        public float IntruderFirstBonusScore => _intruderFirstBonus;

        [SerializeField]
        private float _baseSuccessStepBonus = 0.5f;
        public float BaseSuccessStepBonus => _baseSuccessStepBonus;

        [Header("Combo")]

        [SerializeField, Tooltip("Time in seconds before combo loose one value.")]
        private float _secondsForComboDecrement = 2f;
        public float SecondsForComboDecrement => _secondsForComboDecrement;

        [SerializeField]
        private int _consecutiveAnswerForComboIncrease = 0;
        public int ConsecutiveAnswersForComboIncrease => _consecutiveAnswerForComboIncrease;

        [Header("Other references")]

        [SerializeField]
        private ZenModeReactiveVariable _zenMode;

        /// <summary>
        /// The clue shows only for steps below the removal threshold, and never in zen mode.
        /// </summary>
        public bool CanDisplayIntruderClue(int step)
        {
            if (_zenMode.Value)
            {
                return false;
            }

            return step < _removeIntruderClueStep;
        }

        public NotesGenerationParameters GetStepParameters(int step)
        {
            if (_zenMode.Value)
            {
                int elements = _maxElements;
                int intruders = GetIntruders(elements);
                return NotesGenerationParameters.EndGameParamaters(elements, intruders);
            }

            // Step 1 gives _initElements. With the defaults of 6 notes, 1 per step and a cap of
            // 12, step 4 gives 6 + 3 = 9, and step 8 gives 13, which the next line clamps to 12;
            // the cast drops any fractional increment.
            int calculatedElement = _initElements + (int)((step - 1) * _elementsIncrementPerStep);
            int realElements = (calculatedElement > _maxElements) ? _maxElements : calculatedElement;

            int intruderNumber = 0;
            if (step >= _intrudersAllowedStep)
            {
                intruderNumber = GetIntruders(realElements);
            }

            return new NotesGenerationParameters
            (
                numberOfNotes: realElements,
                numberOfIntruders: intruderNumber,
                allowMultipleWordsCombination: step >= _allowMoreThanTwoWordsCombination,
                shouldUseComplexAlgo: step >= _complexAlgoStep,
                allowNonWordsNotes: step >= _intrudersNotNecessaryWordsStep
            );
        }

        /// <summary>
        /// The cast truncates: with the default 0.25, 12 notes give 3 intruders and 6 notes give 1
        /// (1.5 truncated).
        /// </summary>
        private int GetIntruders(int maxElements)
        {
            return (int)(_intrudersMaxPrc * maxElements);
        }
    }
}
