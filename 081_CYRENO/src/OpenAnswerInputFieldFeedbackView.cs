/*
 * Forwards an open-answer result to the virtual keyboard input data. A correct answer is reported
 * alone. A wrong one is reported together with the question's first accepted answer, so the two
 * can be compared.
 */
using InputSystemTools.VirtualKeyboards;
using UnityEngine;

sealed class OpenAnswerInputFieldFeedbackView : TestAnswerFeedbackView<OpenQuestionAnswer>
{
    [SerializeField]
    VirtualKeyboardInputData _keyboardInputData;

    protected override void DisplayFeedbackView(bool isCorrect, string answer, TestQuestion question)
    {
        if (isCorrect)
        {
            _keyboardInputData.NotifyCorrectAnswer(answer);
        }
        else
        {
            _keyboardInputData.NotifyWrongAnswer(answer, question.Answer.GetFirstAnswer());
        }
    }

    /// <summary>
    /// There is no per-question state to clear.
    /// </summary>
    protected override void ResetFeedbackView()
    {
    }
}
