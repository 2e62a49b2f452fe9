/*
 * Supplies the test result to the base answer indicator from the nearest TestSummaryDataContainer
 * above it. The container is found on the first request and cached.
 */
using UnityEngine;

public class TestSummaryWordCorrectAnswerIndicatorView : TestResultElementAnswerIndicatorView
{
    private TestSummaryDataContainer _testSummaryData;
    
    protected override LanguageTestResult GetTestResult()
    {
        if (_testSummaryData == null)
        {
            _testSummaryData = GetComponentInParent<TestSummaryDataContainer>();
        }
        
        return _testSummaryData.TestResult.Value;
    }
} 
