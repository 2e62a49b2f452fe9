/*
 * Base class for answer-input widgets. From Start on, each change of the current question shows
 * the widget when its answer is of type T. The widget is then initialised with that answer cast to
 * T. Otherwise it is hidden, including when the question is null.
 */
using System;
using UITools;
using Tools;
using UnityEngine;
using UniRx;

public abstract class TestAnswerView<T> : WidgetWithContent where T : QuestionAnswer
{
    TestDataContainer _testData;

    protected abstract void Init(T answer);

    protected virtual void Awake()
    {
        _testData = GetComponentInParent<TestDataContainer>();
    }

    protected virtual void Start()
    {
        _testData.CurrentQuestion.Subscribe(ShowIfPossible).AddTo(gameObject);
    }

    void ShowIfPossible(TestQuestion question)
    {
        if (CanBeShown(question))
        {
            // Show comes before Init, so Init runs with the content already visible.
            Show();

            Init((T) question.Answer);
        }
        else
        {
            Show(false);
        }
    }

    bool CanBeShown(TestQuestion question)
    {
        return question != null && question.Answer is T;
    }
}
