/*
 * Controls what appears after an answer is confirmed: the continue and retry buttons, the answer
 * sentence, the separator and the pending panel. ShouldShowAnswerFeedback decides whether feedback
 * appears, ShouldShowAnswerText decides whether the sentence appears inside it, and RefreshView
 * sets every object from those two results. Hide is RefreshView with no feedback, called in Start
 * and on each init-done event.
 */
using TMPro;
using UniRx;
using UnityEngine;

public class AnswerByBlockResultDisplayView : MonoBehaviour
{
    [SerializeField, Tooltip("If false, will display the continue button but not the answer.")]
    bool _displayAnswerTextIfAnswerCorrect = true;
    [SerializeField] bool _displayAnswerTextIfAnswerWrong = true;
    [Header("Show parameters")]
    [SerializeField, Tooltip("If true, display the main block of answers (continue button + answer)")]
    bool _alwaysShowIfAnswerIsCorrect;
    [SerializeField, Tooltip("If true, display the main block of answers (continue button + answer)")]
    bool _alwaysShowIfAnswerIsWrong;
    [SerializeField] bool _canRetryIfWrong;
    [SerializeField] bool _hideContinueButtonIfWrong;


    [Header("Answer to Display Contents")]
    [SerializeField] GameObject _continueButton;
    [SerializeField] GameObject _retryButton;
    [SerializeField] GameObject _answerContainer;
    [SerializeField] GameObject _separator;
    [SerializeField] TMP_Text _answerText;

    [Header("Others")]
    [SerializeField] Tools.TextFormatter _cyrenoFormatter;
    [SerializeField] GameObject _pendingPanel;
    [SerializeField] JapaneseWordsDictionaries _dictionaries;
    [SerializeField] FuriganaSaveDataHolder _furiganaSaveData;

    AnswerByBlocksDataContainer _data;

    void Awake()
    {
        _data = GetComponentInParent<AnswerByBlocksDataContainer>();
    }

    void Start()
    {
        // In auto-fire mode the answer and continue button are switched off and no events are
        // subscribed, so the view stays hidden.
        if (_data.AlwaysFireAuto)
        {
            _answerContainer.SetActive(false);
            _continueButton.SetActive(false);
            Hide();
            return;
        }

        _data.OnAnswerConfirmed.Subscribe(t => RefreshView(ShouldShowAnswerFeedback(t.Item1), t.Item1)).AddTo(gameObject);
        _data.OnInitDone.Subscribe(_ => Hide()).AddTo(gameObject);
        Hide();
    }

    /// <summary>
    /// A correct answer shows feedback only with _alwaysShowIfAnswerIsCorrect. A wrong answer shows
    /// it with either _alwaysShowIfAnswerIsWrong or _canRetryIfWrong.
    /// </summary>
    bool ShouldShowAnswerFeedback(bool isCorrect)
    {
        if (_alwaysShowIfAnswerIsCorrect && isCorrect)
        {
            return true;
        }
        if (_alwaysShowIfAnswerIsWrong && !isCorrect)
        {
            return true;
        }
        if(_canRetryIfWrong && !isCorrect)
        {
            return true;
        }
        return false;
    }

    bool ShouldShowAnswerText(bool showAnswerFeedback, bool isCorrect)
    {
        if (!showAnswerFeedback)
        {
            return false;
        }
        return (isCorrect && _displayAnswerTextIfAnswerCorrect) || (!isCorrect && _displayAnswerTextIfAnswerWrong);
    }

    void RefreshView(bool showAnswerFeedback, bool isCorrect)
    {
        // For example, a wrong answer with feedback shown and _hideContinueButtonIfWrong set hides
        // the continue button, leaving the retry button if retry is allowed.
        _continueButton.SetActive(showAnswerFeedback && (isCorrect || !_hideContinueButtonIfWrong));
        bool showAnswerText = ShouldShowAnswerText(showAnswerFeedback, isCorrect);
        _answerContainer.SetActive(showAnswerText);
        // The pending panel and the feedback block are never shown together.
        _pendingPanel.SetActive(!showAnswerFeedback);
        // The non-short-circuit | evaluates both sides. The separator is visible while hidden
        // (false, false gives true) or when the text is shown, and is hidden only when feedback
        // shows without text.
        _separator.SetActive(!showAnswerFeedback | showAnswerText);
        _retryButton.SetActive(showAnswerFeedback && !isCorrect && _canRetryIfWrong);

        if (showAnswerText)
        {
            // The sentence is built only when it is displayed.
            _answerText.text = _cyrenoFormatter.Format(_data.OriginalSentence.ToDisplayString(
                _dictionaries, _furiganaSaveData, null, null, true, true));
        }
    }

    void Hide()
    {
        RefreshView(false, false);
    }
}
