/// <summary>
/// Base for exercises answered with a string. SetAnswer stores the answer and finishes the exercise
/// only on an exact ordinal match with CorrectAnswer. Prepare clears the stored answer, and
/// AutoFinish submits the correct answer itself.
/// </summary>
public abstract class TextAnswerBasedExercice : Exercice
{
    string _currentAnswer = "";

    protected abstract string CorrectAnswer { get; }

    public string GetCorrectAnswer()
    {
        return CorrectAnswer;
    }

    public TextAnswerBasedExercice(ILessonTopic topic, bool isSkipable) : base(topic, isSkipable)
    {
        _currentAnswer = "";
    }

    public override void AutoFinish()
    {
        SetAnswer(CorrectAnswer);
    }

    public override void Prepare()
    {
        _currentAnswer = "";
    }

    public bool SetAnswer(string answer)
    {
        _currentAnswer = answer;
        if(_currentAnswer == CorrectAnswer)
        {
            Finish();
            return true;
        }
        return false;
    }
}
