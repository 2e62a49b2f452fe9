/*
 * Colours one multiple-choice answer button once the test reports an answer. The button holding
 * the correct answer turns the correct colour, and the picked button turns the wrong colour if it
 * is not correct. Other buttons keep their colour. If the test stays on this question, the info
 * button is shown for buttons that carry a Japanese word. Enabling the button restores its default
 * colour and hides the info button.
 */
using UITools;
using Tools;
using UnityEngine;

[RequireComponent(typeof(GameColorApplier))]
[RequireComponent(typeof(QuestionMultipleAnswerButton))]
sealed class MultipleChoiceAnswerButtonFeedbackView : TestAnswerFeedbackView<MultipleChoiceAnswer>
{
    [SerializeField] GameObject _infoButtonContainer;

    QuestionMultipleAnswerButton _answerButton;

    GameColorApplier _buttonColorApplier;

    ITestGoToNextQuestionAutoSkipper _autoSkipper;

    protected override void Awake()
    {
        _answerButton = GetComponent<QuestionMultipleAnswerButton>();

        _buttonColorApplier = GetComponent<GameColorApplier>();

        // May be null; a missing skipper counts as staying on the question.
        _autoSkipper = GetComponentInParent<ITestGoToNextQuestionAutoSkipper>();

        // The fields are assigned before base.Awake subscribes, so they are ready if a
        // subscription delivers a value at once.
        base.Awake();
    }

    void OnEnable()
    {
        ResetFeedbackView();
    }

    protected override void DisplayFeedbackView(bool isCorrect, string answer, TestQuestion question)
    {
        if (_answerButton.HasCorrectAnswer)
        {
            _buttonColorApplier.OverrideColor(ColorConstants.Instance.CorrectColor);
        }
        else if (!_answerButton.HasCorrectAnswer && answer == _answerButton.Answer)
        {
            _buttonColorApplier.OverrideColor(ColorConstants.Instance.WrongColor);
        }

        // For example, with no skipper, or with a skipper that declines to auto-advance after a
        // wrong answer, the info button is offered. When the test moves on automatically, it stays
        // hidden.
        bool staysOnQuestion = _autoSkipper == null || !_autoSkipper.ShouldGoToNextQuestionAuto(isCorrect);
        if (staysOnQuestion)
        {
            DisplayInfoButton(show: _answerButton.JapaneseWord != null);
        }
    }

    protected override void ResetFeedbackView()
    {
        _buttonColorApplier.ApplyDefaultColor();
        DisplayInfoButton(show: false);
    }

    void DisplayInfoButton(bool show)
    {
        _infoButtonContainer.SetActive(show);
    }
}
