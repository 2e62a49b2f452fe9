/*
 * Spreads the current test's question count over the child progress bars, including inactive ones,
 * and fills them as answers arrive. Every bar's capacity is taken from the first bar's
 * MaxValueAllowed, so at least one bar must exist. Unused bars are hidden when the test
 * initialises.
 */
using System.Linq;
using UniRx;
using UnityEngine;

namespace UITools
{
    public class BattleProgressView : MonoBehaviour
    {
        private ProgressStepFiniteView[] _progressStepViews;
        
        TestDataContainer _testData;
        void Awake()
        {
            _progressStepViews = GetComponentsInChildren<ProgressStepFiniteView>(true);
            _testData = GetComponentInParent<TestDataContainer>();

            _testData.CurrentTest
                .Where(test => test != null)
                .Subscribe(OnTestInitialized)
                .AddTo(gameObject);
            
            _testData.LastAnswer
                .Where(answer => answer != null)
                .Subscribe(_ => OnAnswerGiven())
                .AddTo(gameObject);
        }


        void OnAnswerGiven()
        {
            var value = _testData.CurrentTest.Value.GetUniqueQuestionFinishedCount();
            
            SetValue(value);
        }

        void OnTestInitialized(LanguageTest test)
        {
            InitMaxValues(test);
        }
        
        void InitMaxValues(LanguageTest test)
        {
            var totalValues = test.TotalQuestions;

            // Example: with 25 questions, 10 per bar and 4 bars, the maxima are 10, 10 and 5, and
            // the fourth bar is hidden.
            var valuePerBar = _progressStepViews[0].MaxValueAllowed;
            var currentRemainingValue = totalValues;

            foreach (var bar in _progressStepViews)
            {
                var shouldBeDisplayed = currentRemainingValue > 0;
                bar.gameObject.SetActive(shouldBeDisplayed);
                
                if (shouldBeDisplayed)
                {
                    bar.SetMax(Mathf.Min(valuePerBar, currentRemainingValue));
                    bar.SetValue(0);

                    currentRemainingValue -= valuePerBar;
                }
            }
        }

        /// <summary>
        /// Each bar receives the count left after the capacity of the bars before it. With 13
        /// finished and 10 per bar, the bars get 13, 3, 0 and 0.
        /// </summary>
        void SetValue(int value)
        {
            var maxValuePerBar = _progressStepViews[0].MaxValueAllowed;
            var remainingValue = value;
            
            foreach (var bar in _progressStepViews)
            {
                bar.SetValue(remainingValue > 0 ? remainingValue : 0);
                remainingValue -= maxValuePerBar;
            }
        }
    }
}
