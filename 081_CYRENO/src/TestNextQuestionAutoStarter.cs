/*
 * Skips straight to the next question only after a correct answer, and only when
 * SkipShowCorrectAnswerInTest is on.
 */
using UnityEngine;

public class TestNextQuestionAutoStarter : MonoBehaviour, ITestGoToNextQuestionAutoSkipper
{
    public bool ShouldGoToNextQuestionAuto(bool isCorrectAnswer)
    {
        if (isCorrectAnswer == false)
            return false;

        return (isCorrectAnswer && GameOptions.Instance.SkipShowCorrectAnswerInTest.Value);
    }
}
