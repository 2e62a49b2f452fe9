/*
 * Free-text answer accepting any of several strings or readings; its expected time is 4 seconds
 * per character of the longest accepted answer, so 3 characters give 12 seconds.
 */
using System.Linq;
using Japanese;

public class OpenQuestionAnswer : QuestionAnswer
{
    public OpenQuestionAnswer(string[] correctAnswers) : base(correctAnswers)
    {
    }

    public OpenQuestionAnswer(string correctAnswer) : base(correctAnswer)
    {
    }
    
    public OpenQuestionAnswer(IReading reading) : base(reading.GetReadings())
    {
    }

    private string GetLonguestCorrectAnswer()
    {
        return CorrectAnswers.OrderByDescending(a => a.Length).First();
    }

    public float GetStandardDurationSec()
    {
        return GetLonguestCorrectAnswer().Length * 4f;
    }
}
