/*
 * When the test container on this object reports a result, stores it in the shared result variable
 * and opens the test summary screen in place of the current one.
 */
using Tools;
using UIFlow;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(TestDataContainer))]
public class TestSummaryPanelOpener : MonoBehaviour
{
    [SerializeField] private UIScreen _testSummaryScreen;
    [SerializeField] private LanguageTestResultVariable _resultVariable;

    private void Start()
    {
        GetComponent<TestDataContainer>().TestResult.SkipLatestValueOnSubscribe().Subscribe(OpenTestSummary)
            .AddTo(gameObject);
    }

    private void OpenTestSummary(LanguageTestResult result)
    {
        _resultVariable.SetValue(result);
        _testSummaryScreen.OpenWithReplace();
    }
}
