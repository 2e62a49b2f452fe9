/*
 * Fills the progress bar with the share of unique questions finished in the current test. The
 * share is recomputed on each new answer or test change, and once in Awake.
 */
using UITools;
using UniRx;

public class TestProgressBarView : ProgressBarView
{
    private TestDataContainer _testData;
    
    private void Awake()
    {
        _testData = GetComponentInParent<TestDataContainer>();

        _testData.LastAnswer.SkipLatestValueOnSubscribe().Subscribe(_ => RefreshView()).AddTo(gameObject);
        _testData.CurrentTest.SkipLatestValueOnSubscribe().Subscribe(_ => RefreshView()).AddTo(gameObject);
        RefreshView();
    }

    private void RefreshView()
    {
        LanguageTest test = _testData.CurrentTest.Value;
        if (test == null)
        {
            RefreshView(0, 0);
        }
        else
        {
            RefreshView(test.GetUniqueQuestionFinishedCount(), test.TotalQuestions);
        }
    }

    private void RefreshView(int finishedQuestionCount, int total)
    {
        // A missing or empty test gives 0 instead of dividing by zero. For example, 3 finished out
        // of 12 gives 0.25.
        float barValue = total == 0 ? 0 : (float) finishedQuestionCount / (float) total;
        SetValue(barValue);
    }
}
