/*
 * When the test data reports a finished test, this updates the due dates of the tested elements.
 * It then stores a result summary of the current test back into the test data.
 */
using UniRx;
using UnityEngine;

[RequireComponent (typeof (TestDataContainer))]
[RequireComponent(typeof(TestElementsDueDateUpdater))]
public class TestResultSaver : MonoBehaviour
{
    protected TestDataContainer _testData;
    
    private TestElementsDueDateUpdater _dueDateUpdater;

    protected virtual void Awake()
    {
        _dueDateUpdater = GetComponent<TestElementsDueDateUpdater>();
        _testData = GetComponent<TestDataContainer>();
    }

    private void Start()
    {
        // Subscribes in Start, after this component's Awake has fetched the test data.
        _testData.OnTestFinished.Subscribe(OnTestFinished).AddTo(gameObject);
    }

    protected virtual void OnTestFinished(LanguageTest test)
    {
        if (_testData.CurrentTest == null) return;

        _dueDateUpdater.UpdateDueDateOfTestedElements();
        GenerateResultData();
    }

    private void GenerateResultData()
    {
        LanguageTestResult result = new(_testData.CurrentTest.Value);
        _testData.SetTestResult(result);
    }
}
