/// <summary>
/// Represents an answer to a multiple choice question.
/// </summary>
/// <param name="IsCorrect">Whether the answer is correct.</param>
/// <param name="Answer">The answer.</param>
/// <param name="DisplayResult">Whether the result should be shown.</param>
/// <param name="DisplayNextButton">Whether the next button should be displayed.</param>
public record TestAnswer(
    bool IsCorrect,
    string Answer,
    bool DisplayResult,
    bool DisplayNextButton,
    ITestTopic Topic);
