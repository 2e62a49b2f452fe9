/*
 * Holds the tuning values for the notes game and turns a step number into note-generation
 * parameters and clue rules. In zen mode the step is ignored: the maximum note count and its
 * intruder share are returned as end-game parameters, and intruder clues are never shown.
 * Otherwise the note count grows linearly with the step up to a cap, and intruders appear from a
 * set step. Later steps also switch on larger combinations, the complex algorithm, and intruders
 * that need no words.
 */
using Minigames;
using UnityEngine;

namespace MelreRo
{
    [CreateAssetMenu(menuName = "Scriptables/MelreRo/Config")]
    public class GameConfig : ScriptableObject
    {
        //How many notes are available
        [Header("Notes number")]
        [SerializeField] private int _initElements = 6;
        [SerializeField] private int _maxElements = 12;
        [SerializeField] private float _elementsIncrementPerStep = 1f;


        [Header("Intruders")]
        [SerializeField] private int _intrudersAllowedStep = 5;
        [SerializeField] private int _removeIntruderClueStep = 10;
        [SerializeField] private int _intrudersNotNecessaryWordsStep = 12;
        [SerializeField, Range(0, 1)] private float _intrudersMaxPrc = .25f;

        [Header("Notes generation Misc")]
        [SerializeField] private int _allowMoreThanTwoWordsCombination = 5;
        [SerializeField] private int _complexAlgoStep = 10;

        [Header("Other references")]
        [SerializeField] private ZenModeReactiveVariable _zenMode;

        [Header("Score")]
        [SerializeField] private float _baseSuccessScore = 10f;
        [SerializeField] private float _intruderFirstBonus = 10f;
        [SerializeField] private float _baseSuccessStepBonus = 0.5f;

        [Header("Combo")]
        [SerializeField, Tooltip("Time in seconds before combo loose one value.")] 
        private float _secondsForComboDecrement = 2f;
        [SerializeField]
        private int _consecutiveAnswerForComboIncrease = 0;

        #region Properties

        public float BaseSuccessScore => _baseSuccessScore;
        public float IntruderFirstBonusScore => _intruderFirstBonus;
        public float SecondsForComboDecrement => _secondsForComboDecrement;
        public int ConsecutiveAnswersForComboIncrease => _consecutiveAnswerForComboIncrease;
        public float BaseSuccessStepBonus => _baseSuccessStepBonus;

        #endregion

        /*///
        //This function returns if we can display a 'wrong' note or not.
        //
        */
        public bool CanDisplayIntruderClue(int step)
        {
            if (_zenMode.Value) //No clues in Zen mode
            {
                return false;
            }

            // Clues show only on steps below the removal step, so with the default of 10, step 9
            // shows clues and step 10 does not.
            return step < _removeIntruderClueStep;
        }

        //calculate the number of elements needed.
        public NotesGenerationParameters GetStepParameters(int step)
        {
            if (_zenMode.Value)
            {
                int numElements = _maxElements;
                int intruders = GetIntruders(numElements);
                return NotesGenerationParameters.EndGameParamaters(numElements, intruders);
            }


            //Else
            int n = _initElements + (int)((step - 1) * _elementsIncrementPerStep);
            // With the defaults, step 3 gives 6 + (int)(2 * 1) = 8 notes, and step 8 gives 13,
            // which is capped to 12.
            if (n > _maxElements)
            {
                n = _maxElements;
            }

            int i = 0;
            // Before the intruder step the intruder count stays 0, and with the defaults, step 5
            // with 8 notes yields (int)(0.25 * 8) = 2 intruders.
            if (step >= _intrudersAllowedStep)
            {
                i = GetIntruders(n);
            }

            return new NotesGenerationParameters(
                n,
                i,
                step >= _allowMoreThanTwoWordsCombination,
                step >= _complexAlgoStep,
                step >= _intrudersNotNecessaryWordsStep
                );
        }

        private int GetIntruders(int maxElements)
        {
            // The cast truncates, so small counts can give no intruders: 0.25 * 3 = 0.75 becomes
            // 0.
            return (int)(_intrudersMaxPrc * maxElements);
        }
    }
}
