/*
 * Forwards the answer result to the virtual keyboard input data. A correct answer is passed alone,
 * and a wrong one is passed with the first accepted answer for comparison. Reset has nothing to
 * undo.
 */
using InputSystemTools.VirtualKeyboards;
using UnityEngine;

internal sealed class OpenAnswerInputFieldFeedbackView : TestAnswerFeedbackView<OpenQuestionAnswer>
{
    [SerializeField] private VirtualKeyboardInputData _keyboardInputData;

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

    protected override void ResetFeedbackView()
    {
    }
}
