/*
 * Base class for feedback views tied to one answer type A. It resets the view when a new question
 * with an A answer arrives. When a non-null answer arrives while the current question's answer is
 * an A, it calls DisplayFeedbackView with the correctness, the answer text and the current
 * question. The subscriptions are made in Awake and end with the GameObject.
 */
using System;
using UnityEngine;
using UniRx;

public abstract class TestAnswerFeedbackView<A> : MonoBehaviour where A : QuestionAnswer
{
    TestDataContainer _data;

    protected virtual void Awake()
    {
        _data = GetComponentInParent<TestDataContainer>();

        _data.CurrentQuestion
            .SkipLatestValueOnSubscribe()
            .Where(q => q != null && q.Answer is A)
            .Subscribe(_ => ResetFeedbackView())
            .AddTo(gameObject);

        _data.LastAnswer
            .Where(answer => answer != null)
            .Where(_ => _data.CurrentQuestion.Value.Answer is A)
            .Subscribe(answer =>
            {
                DisplayFeedbackView(answer.IsCorrect, answer.Answer, _data.CurrentQuestion.Value);
            })
            .AddTo(gameObject);
    }

    protected abstract void ResetFeedbackView();

    protected abstract void DisplayFeedbackView(bool isCorrect, string answer, TestQuestion question);
}
