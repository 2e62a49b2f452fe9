/*
 * Base for views that react to answers of a single answer type A. It resets on each later question
 * whose answer is an A, skipping the question present at subscription. It shows feedback for each
 * non-null last answer while the current question's answer is an A.
 */
using UniRx;
using UnityEngine;

public abstract class TestAnswerFeedbackView<A> : MonoBehaviour where A : QuestionAnswer
{
    private TestDataContainer _data;

    protected abstract void ResetFeedbackView();

    protected abstract void DisplayFeedbackView(bool isCorrect, string answer, TestQuestion question);

    protected virtual void Awake()
    {
        _data = GetComponentInParent<TestDataContainer>();

        _data
            .CurrentQuestion
            .SkipLatestValueOnSubscribe()
            .Where(q => q != null && q.Answer is A)
            .Subscribe(_ => ResetFeedbackView())
            .AddTo(gameObject);
        
        _data.LastAnswer
            .Where(answer => answer != null)
            .Where(_ => _data.CurrentQuestion.Value.Answer is A)
            .Subscribe(answer => DisplayFeedbackView(answer.IsCorrect, answer.Answer, _data.CurrentQuestion.Value))
            .AddTo(gameObject);
    }
}
