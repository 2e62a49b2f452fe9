/*
 * Summarizes a test once, at construction: total answers, correct answers, the distinct topics
 * that got any answer and the wrong answers summed per topic.
 */
using System.Collections.Generic;
using System.Linq;

public class LanguageTestResult
{
    public readonly int TotalQuestions;
    public readonly int AnsweredQuestions;
    public readonly int CorrectAnswersCount;

    public readonly ITestTopic[] AnsweredTopics;

    private readonly Dictionary<ITestTopic, int> _wrongAnswers = new ();

    public readonly LanguageTest Test;

    public LanguageTestResult(LanguageTest test)
    {
        Test = test;
        TotalQuestions = test.TotalQuestions;
        var questions = test.GetQuestions();
        
        AnsweredQuestions = questions.Sum(e => e.TotalAnswerCount);
        CorrectAnswersCount = questions.Sum(e => e.CorrectAnswerCount);

        AnsweredTopics = questions.Where(e => e.TotalAnswerCount > 0).Select(e => e.Topic).Distinct()
            .ToArray();

        // Questions sharing a topic pool their mistakes: two questions on one topic with one wrong
        // answer each give 2.
        foreach (TestQuestion question in questions)
        {
            if (!_wrongAnswers.ContainsKey(question.Topic))
                _wrongAnswers[question.Topic] = 0;

            _wrongAnswers[question.Topic] += question.WrongAnswerCount;
        }
    }

    /// <summary>
    /// A topic absent from the test counts as no mistake.
    /// </summary>
    public bool MadeMistakeOn(ITestTopic topic)
    {
        return _wrongAnswers.ContainsKey(topic) && _wrongAnswers[topic] > 0;
    }
}
