/// <summary>
/// Decides from the answer's correctness whether the test moves on automatically.
/// </summary>
public interface ITestGoToNextQuestionAutoSkipper
{
    bool ShouldGoToNextQuestionAuto(bool isCorrectAnswer);
}
