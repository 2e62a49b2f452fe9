/*
 * Base for timed test questions: it holds the statement, the answer checker and the topic, and
 * counts the correct and wrong answers given through AnswerQuestion.
 */
using System;
using Japanese;
using Tools;
using UniRx;
using UnityEngine;

public  abstract class TestQuestion : IDisposable
{
    private readonly Subject<bool> _onQuestionAnswered = new();
    private int _wrongCount = 0;
    private int _correctCount = 0;
    public IQuestion Statement { get; private set; }

    public QuestionAnswer Answer { get; private set; }
    public readonly ITestTopic Topic;
    public IObservable<bool> OnQuestionAnswered => _onQuestionAnswered;
    
    

    public int WrongAnswerCount => _wrongCount;
    public int CorrectAnswerCount => _correctCount;
    public int TotalAnswerCount => _wrongCount + _correctCount;

    protected TestQuestion(IQuestion statement, QuestionAnswer answer,ITestTopic topic)
    {
        Statement = statement;
        Answer = answer;
        Topic = topic;
    }

    public bool AnswerQuestion(string answer)
    {
        bool isCorrect = Answer.Answer(answer);
        // The result is published before the counters change, so a subscriber that reads the
        // counts in its handler sees the values from before this answer.
        _onQuestionAnswered.OnNext(isCorrect);
        if (isCorrect)
        {
            _correctCount++;
        }
        else
        {
            _wrongCount++;
        }
        
        return isCorrect;
    }

    public abstract float GetDurationSec();
    /// <summary>
    /// True after the first answer of either kind.
    /// </summary>
    public bool IsAlreadyAnswered => (_correctCount + _wrongCount) > 0;

    public abstract void Dispose();
}


public class TestQuestionDataContainer : ReactivePropertyDataContainer<TestQuestion>
{
    
}
