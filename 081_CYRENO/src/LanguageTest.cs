/*
 * Base for a test built from a fixed question set, served in random order until each is finished.
 * A question is finished once answered correctly or once its wrong answers exceed the retry count.
 * Callers start the test, then request and answer questions, then finish it, with times taken from
 * Unity's clock. Totals of mistakes, finished questions and expected duration come from the
 * questions, and Dispose releases every question.
 */
using System;
using System.Linq;
using Tools;
using UnityEngine;
using Random = System.Random;


public abstract class LanguageTest : IDisposable
{
    public readonly int TotalQuestions;

    private readonly TestQuestion[] _testQuestions;
    private TestQuestion _currentQuestion;

    private readonly int _retryPerQuestion;

    public TestQuestion[] GetQuestions() => _testQuestions;

    protected double TestStartTime { get; private set; }
    protected double TestFinishTime { get; private set; }

    public bool IsFinished { get; private set; }

    public LanguageTest(TestQuestion[] questions, int retryPerQuestion)
    {
        _testQuestions = questions;
        TotalQuestions = questions.Length;
        _retryPerQuestion = retryPerQuestion;
    }

    public void StartTest()
    {
        TestStartTime = Time.timeAsDouble;
    }

    public void FinishTest()
    {
        TestFinishTime = Time.timeAsDouble;
        IsFinished = true;
    }

    /// <summary>
    /// Once all are finished it clears the current question and returns null, which callers treat
    /// as the end.
    /// </summary>
    public TestQuestion NextQuestion()
    {
        if (AreAllQuestionsAnswered())
        {
            _currentQuestion = null;
            return null;
        }

        _currentQuestion = GetNextQuestion();

        return _currentQuestion;
    }

    public TestQuestion GetQuestion(int index)
    {
        var i = 0;
        foreach (var question in GetQuestions())
        {
            if (i == index) return question;
            i++;
        }

        return null;
    }

    protected virtual TestQuestion GetNextQuestion()
    {
        return PickNextRandomQuestion();
    }

    protected TestQuestion PickNextRandomQuestion()
    {
        // Leaving out the current question avoids serving it twice in a row while others remain.
        var notAnsweredQuestions = _testQuestions.Where(q => !IsQuestionFinished(q) && q != _currentQuestion);

        // When the current question is the only unfinished one, it is served again.
        if (notAnsweredQuestions.Count() == 0) return _currentQuestion;
        
        var question = notAnsweredQuestions.PickOneRandomElement();

        return question;
    }

    private bool IsQuestionFinished(TestQuestion question)
    {
        // With 2 retries a question ends on its first correct answer or its third wrong one; with
        // 0 retries, one wrong answer ends it.
        return question.CorrectAnswerCount > 0 || question.WrongAnswerCount > _retryPerQuestion;
    }

    public bool AnswerCurrentQuestion(string answer)
    {
        if (_currentQuestion == null) return false;
        
        return _currentQuestion.AnswerQuestion(answer);
    }

    public bool AreAllQuestionsAnswered()
    {
        return _testQuestions.All(IsQuestionFinished);
    }

    public int GetWrongAnswersCount()
    {
        return _testQuestions.Sum(e => e.WrongAnswerCount);
    }

    public virtual int GetUniqueQuestionFinishedCount()
    {
        return _testQuestions.Count(IsQuestionFinished);
    }

    public virtual float GetDurationSeconds()
    {
        return _testQuestions.Sum(q => q.GetDurationSec());
    }

    public override string ToString()
    {
        return $"{GetType()} ({TotalQuestions})";
    }
    
    public void Dispose() {
        foreach (var question in _testQuestions)
        {
            question.Dispose();
        }
    }
}
