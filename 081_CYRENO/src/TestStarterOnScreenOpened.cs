/*
 * Starts or resumes a test when this screen enters the UI stack.
 */
using UIFlow;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(TestDataContainer))]
[RequireComponent(typeof(UIScreenDisplayer))]
public class TestStarterOnScreenOpened : MonoBehaviour
{
    public TestStarterOnScreenOpened()
    {
    }
    [SerializeField]
    private LanguageTestVariable _currentTest;

    private TestDataContainer _testData;

    void Awake()
    {
        _testData = GetComponent<TestDataContainer>();

        // ThrottleFrame(1) fires one frame after the last true value, so several pushes within a
        // frame trigger a single start.
        GetComponent<UIScreenDisplayer>().Screen.IsInStack
            .Where(isInStack => isInStack)
            .ThrottleFrame(1)
            .Subscribe(_ => StartTest())
            .AddTo(gameObject);
    }

    private void StartTest()
    {
        // A running smart test is resumed only when the configured test is also a smart test;
        // otherwise the configured test replaces it.
        if (ShouldContinueCurrentSmartTest())
        {
            _testData.ResumeTest();
            return;
        }

        // SetTest must come before StartTest, so the start uses the configured test.
        _testData.SetTest(_currentTest.Value);
        _testData.StartTest();
    }

    private bool ShouldContinueCurrentSmartTest()
    {
        if (_testData.IsTestRunning && _testData.CurrentTest.Value is SmartTest && _currentTest.Value is SmartTest)
            return true;

        return false;
    }
}
