/*
 * Sends a SmartTest analytics event, with no parameters, each time the saved data reports a
 * finished smart test.
 */
using Analytics;
using UniRx;
using UnityEngine;

public class SmartTestLogger: MonoBehaviour
{
    [SerializeField] private SmartTestSavedDataHolder _smartTestSavedDAta;

    void Start()
    {
        _smartTestSavedDAta.OnSmartTestDone.Subscribe(_ => OnSmartTestDone()).AddTo(gameObject);
    }

    private void OnSmartTestDone()
    {
        AnalyticsManager.CurrentPlatform.LogEvent("SmartTest");
    }
}
