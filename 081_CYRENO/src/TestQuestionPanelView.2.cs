/*
 * Shows the question panel when the test data reports that a test started, and hides it when the
 * data reports that the test finished.
 */
using UITools;
using UniRx;

public class TestQuestionPanelView : WidgetWithContent
{
    private TestDataContainer _testData;
    
    private void Awake()
    {
        _testData = GetComponentInParent<TestDataContainer>();
        
        _testData.OnTestStarted.Subscribe(_ =>
        {
            Show(true);
        }).AddTo(gameObject);

        _testData.OnTestFinished.Subscribe(_ =>
        {
            Show(false);
        }).AddTo(gameObject);
    }
}
