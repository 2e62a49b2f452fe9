/*
 * Holds the accepted strings of a question and checks a given answer against them.
 */
using System.Linq;

public abstract class QuestionAnswer
{
    private readonly string[] _correctAnswers;

    protected QuestionAnswer(string[] correctAnswers)
    {
        this._correctAnswers = correctAnswers;
    }

    protected QuestionAnswer(string correctAnswers)
    {
        this._correctAnswers = new []{correctAnswers};
    }

    public bool Answer(string answer)
    {
        return IsCorrect(answer);
    }

    public string GetFirstAnswer()
    {
        return _correctAnswers[0];
    }

    protected string[] CorrectAnswers => _correctAnswers;

    /// <summary>
    /// A null or empty answer is never correct, so an empty submission counts as wrong; otherwise
    /// the string must match exactly.
    /// </summary>
    public bool IsCorrect(string answer)
    {
        return !string.IsNullOrEmpty(answer) && _correctAnswers.Any(a => a == answer);
    }
}
