/*
 * Base for all test questions: holds the statement, answer checker and topic, and counts right and
 * wrong attempts. Each attempt is pushed to OnQuestionAnswered. Subclasses set the duration and
 * their own disposal.
 */
using System;
using UniRx;

public abstract class TestQuestion : IDisposable
{
    public readonly ITestTopic Topic;

    public abstract float GetDurationSec();

    public IQuestion Statement { get; private set; }

    public QuestionAnswer Answer { get; private set; }

    public IObservable<bool> OnQuestionAnswered => _onQuestionAnswered;

    public int WrongAnswerCount => _wrongCount;

    public int CorrectAnswerCount => _correctCount;

    public int TotalAnswerCount => _wrongCount + _correctCount;

    private readonly Subject<bool> _onQuestionAnswered = new Subject<bool>();
    private int _wrongCount;
    private int _correctCount;

    protected TestQuestion(IQuestion statement, QuestionAnswer answer, ITestTopic topic)
    {
        Statement = statement;
        Answer = answer;
        Topic = topic;
    }

    public bool AnswerQuestion(string answer)
    {
        var res = Answer.Answer(answer);
        // The result is published before the counters change, so subscribers that read the counts
        // during OnNext see the values from before this attempt.
        _onQuestionAnswered.OnNext(res);
        if (res)
        {
            _correctCount++;
        }
        else
        {
            _wrongCount++;
        }

        return res;
    }

    /// <summary>
    /// True after the first attempt, whether it was right or wrong.
    /// </summary>
    public bool IsAlreadyAnswered => _correctCount + _wrongCount > 0;

    public abstract void Dispose();
}
