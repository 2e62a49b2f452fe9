/*
 * Colours a multiple-choice button once an answer arrives. The button holding the correct answer
 * gets the correct colour, and the button the player picked gets the wrong colour if it was not
 * correct. Other buttons are left as they are. Each enable restores the default colour and hides
 * the info button.
 */
using UITools;
using UnityEngine;

[RequireComponent(typeof(GameColorApplier))]
[RequireComponent(typeof(QuestionMultipleAnswerButton))]
internal sealed class MultipleChoiceAnswerButtonFeedbackView : TestAnswerFeedbackView<MultipleChoiceAnswer>
{
    [SerializeField] private GameObject _infoButtonContainer;

    private GameColorApplier _buttonColorApplier;
    private QuestionMultipleAnswerButton _answerButton;
    private ITestGoToNextQuestionAutoSkipper _autoSkipper;

    protected override void Awake()
    {
        _answerButton = GetComponent<QuestionMultipleAnswerButton>();
        _buttonColorApplier = GetComponent<GameColorApplier>();
        _autoSkipper = GetComponentInParent<ITestGoToNextQuestionAutoSkipper>();
        base.Awake();
    }
    
    private void OnEnable()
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

        // With no auto-skipper in the parents, or one that will not advance for this result, the
        // info button appears if this button has a Japanese word.
        if (_autoSkipper == null || !_autoSkipper.ShouldGoToNextQuestionAuto(isCorrect))
        {
            DisplayInfoButton(_answerButton.JapaneseWord != null);
        }
    }

    protected override void ResetFeedbackView()
    {
        _buttonColorApplier.ApplyDefaultColor();
        DisplayInfoButton(false);
    }

    private void DisplayInfoButton(bool show)
    {
        _infoButtonContainer.SetActive(show);
    }
}
