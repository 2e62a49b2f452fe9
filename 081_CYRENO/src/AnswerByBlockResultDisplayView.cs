/*
 * Decides what shows under the exercise after an answer is confirmed: the continue and retry
 * buttons, the correct sentence, the separator and the pending panel. Start and every init-done
 * event reset the view to its hidden state. When the exercise always fires automatically, the
 * answer container and continue button are turned off and nothing is subscribed.
 */
using System;
using TMPro;
using UniRx;
using UnityEngine;
using Tools;
using UITools;

public class AnswerByBlockResultDisplayView : MonoBehaviour
{
    [Header("Show parameters")]
    [SerializeField, Tooltip("If true, display the main block of answers (continue button + answer)")]
    private bool _alwaysShowIfAnswerIsCorrect;
    [SerializeField, Tooltip("If true, display the main block of answers (continue button + answer)")]
    private bool _alwaysShowIfAnswerIsWrong;
    [SerializeField] private bool _canRetryIfWrong;
    [SerializeField, Tooltip("If false, will display the continue button but not the answer.")]
    private bool _displayAnswerTextIfAnswerCorrect = true;
    [SerializeField] private bool _displayAnswerTextIfAnswerWrong = true;
    [SerializeField] private bool _hideContinueButtonIfWrong;
    [Header("Answer to Display Contents")]
    [SerializeField] private GameObject _continueButton;
    [SerializeField] private GameObject _retryButton;
    [SerializeField] private GameObject _answerContainer;
    [SerializeField] private GameObject _separator;
    [SerializeField] private TMP_Text _answerText;
    [Header("Others")]
    [SerializeField] private TextFormatter _cyrenoFormatter;
    [SerializeField] private GameObject _pendingPanel;
    [SerializeField] private JapaneseWordsDictionaries _dictionaries;
    [SerializeField] private FuriganaSaveDataHolder _furiganaSaveData;

    private AnswerByBlocksDataContainer _data;

    void Awake()
    {
        _data = GetComponentInParent<AnswerByBlocksDataContainer>();
    }

    void Start()
    {
        if (_data.AlwaysFireAuto)
        {
            _answerContainer.SetActive(false);
            _continueButton.SetActive(false);
            Hide();
            return;
        }
        _data.OnAnswerConfirmed.Subscribe(
            t => RefreshView(ShouldShowAnswerFeedback(t.Item1), t.Item1)).AddTo(gameObject);
        _data.OnInitDone.Subscribe(_ =>
        {
            Hide();
        }).AddTo(gameObject);
        Hide();
    }

    private bool ShouldShowAnswerFeedback(bool isCorrect)
    {
        // Example: with only _canRetryIfWrong set, a correct answer gives false and shows nothing,
        // while a wrong one gives true.
        return _alwaysShowIfAnswerIsCorrect && isCorrect || _alwaysShowIfAnswerIsWrong && !isCorrect || _canRetryIfWrong && !isCorrect;
    }

    private bool ShouldShowAnswerText(bool showAnswerFeedback, bool isCorrect)
    {
        if (!showAnswerFeedback) return false;
        return (isCorrect && _displayAnswerTextIfAnswerCorrect) || (!isCorrect && _displayAnswerTextIfAnswerWrong);
    }

    private void RefreshView(bool showAnswerFeedback, bool isCorrect)
    {
        // On feedback, continue is shown for correct answers, and for wrong ones unless
        // _hideContinueButtonIfWrong is set.
        _continueButton.SetActive(showAnswerFeedback && (isCorrect || !_hideContinueButtonIfWrong));

        var showAnswerText = ShouldShowAnswerText(showAnswerFeedback, isCorrect);
        _answerContainer.SetActive(showAnswerText);
        // The pending panel and the feedback are never visible at the same time.
        _pendingPanel.SetActive(!showAnswerFeedback);
        // The separator shows in the hidden state and with the answer text, but not with feedback
        // that has no text.
        _separator.SetActive(!showAnswerFeedback || showAnswerText);
        _retryButton.SetActive(showAnswerFeedback && !isCorrect && _canRetryIfWrong);

        if (showAnswerText)
        {
            // Text is written only when shown; otherwise the inactive container keeps its previous
            // text.
            _answerText.text = _cyrenoFormatter.Format(_data.OriginalSentence.ToDisplayString(_dictionaries, _furiganaSaveData));
        }
    }

    private void Hide()
    {
        // Passing false, false hides continue, retry and the answer, and shows the pending panel
        // and the separator.
        RefreshView(false, false);
    }
}
