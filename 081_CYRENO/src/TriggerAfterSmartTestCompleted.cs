/*
 * Fires this trigger when the global test events report a finished smart test whose questions were
 * all answered; null tests and other types are ignored.
 */
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.Events;

public class TriggerAfterSmartTestCompleted : BaseTrigger
{
    private void Start()
    {
        TestEvents.Instance.OnTestFinished
            .Where(t => t != null)
            .Subscribe(OnTestFinished)
            .AddTo(gameObject);
    }

    private void OnTestFinished(LanguageTest test)
    {
        if (test is SmartTest asSmartTest && asSmartTest.AreAllQuestionsAnswered())
        {
            Trigger();
        }
    }
}
