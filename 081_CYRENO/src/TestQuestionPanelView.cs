/*
 * Shows this panel when the parent test container signals that a test has started and hides it
 * when a test has finished. The subscriptions are made in Awake and end with the GameObject.
 */
using UITools;
using UniRx;
using Tools;
using UnityEngine;

public class TestQuestionPanelView : WidgetWithContent
{
    TestDataContainer _testData;

    void Awake()
    {
        _testData = GetComponentInParent<TestDataContainer>();

        _testData.OnTestStarted
            .Subscribe(_ =>
            {
                Show();
            })
            .AddTo(gameObject);

        _testData.OnTestFinished
            .Subscribe(_ =>
            {
                Show(false);
            })
            .AddTo(gameObject);
    }
}
