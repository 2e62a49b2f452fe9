/*
 * Draws a virtual keyboard's input as a row of per-character blocks made from a prefab, or as a
 * plain text area when there is no character limit. While the component is enabled it listens to
 * the input data. A limit change prepares and resets the blocks, and value, caret and placeholder
 * changes redraw them at most once per frame. Correct and wrong answer events recolour the blocks.
 * Blocks are only ever added and hidden, never destroyed, and the drawing and feedback paths share
 * one element list.
 */
using System.Collections.Generic;
using InputSystemTools.VirtualKeyboards;
using Tools;
using TMPro;
using UniRx;
using UnityEngine;

public sealed class VirtualKeyboardInputFieldLimitedCharactersSetter : MonoBehaviour
{
    /// <summary>
    /// Number of blocks drawn when the limit is zero. The text area is visible then, but the hidden
    /// container still fills this many blocks.
    /// </summary>
    private const int MaxChars = 30;

    [SerializeField] private GameObject _prefab;
    [SerializeField] private GameObject _container;
    [SerializeField] private VirtualKeyboardInputData _inputData;

    [Header("Text Area")]
    [SerializeField] private CanvasGroup _textAreaCanvasGroup;
    [SerializeField] private TMP_Text _textAreaText;

    [Header("Answer feedback")]
    [SerializeField] Color _defaultColor = Color.black;
    /// <summary>
    /// Character shown at each position the player left empty when a wrong answer is displayed.
    /// </summary>
    [SerializeField] char _missingChar;

    /// <summary>
    /// Grows to the largest count ever needed, and index i holds the block for character i.
    /// </summary>
    private readonly List<ModelContainer> _instantiatedElements = new List<ModelContainer>();
    private CompositeDisposable _disposable;

    private void Awake()
    {
        // Only the text area gets the default colour here, because blocks are coloured through
        // their view models.
        _textAreaText.color = _defaultColor;
    }

    private void OnEnable()
    {
        // Disposes any earlier subscriptions before building new ones, so enabling never stacks
        // duplicate handlers.
        ClearDisposable();

        _disposable = new CompositeDisposable();

        _inputData.CharLimit.Subscribe(OnInputCharLimitChanged).AddTo(_disposable);
        // CombineLatest waits until all three sources have a value. The end-of-frame throttle then
        // delivers only the last combination of a frame, so a value and caret change in the same
        // frame causes one redraw.
        _inputData.ValueProperty.CombineLatest(_inputData.CaretPosition, _inputData.ShowPlaceHolder,
                (v, c, p) => (v, c, p)).ThrottleFrame(0, FrameCountType.EndOfFrame)
            .Subscribe(t => OnInputValueChanged(t.Item1, t.Item2, t.Item3))
            .AddTo(_disposable);
        
        _inputData.OnCorrectAnswer.Subscribe(DisplayCorrectAnswerFeedback).AddTo(_disposable);
        _inputData.OnWrongAnswer.Subscribe(t => DisplayAnswerFeedback(t.Item1, t.Item2)).AddTo(_disposable);
    }

    private void OnDisable()
    {
        ClearDisposable();
    }

    private void ClearDisposable()
    {
        // The field is set to null after disposal, so a second call does nothing.
        if (_disposable != null)
        {
            _disposable.Dispose();
            _disposable = null;
        }
    }

    private void PrepareElements(int nCharLimit)
    {
        // A limit of zero means unlimited input, which is shown in the text area instead of
        // blocks.
        bool showTextArea = nCharLimit == 0;

        ToggleTextAreaInsteadOfBlocks(showTextArea);

        // Exit if we do not want to instantiate blocks, as No char limit = text area
        if (showTextArea)
        {
            return;
        }

        // Only adds blocks beyond those already made. A smaller limit keeps the extra blocks, and
        // HideAll then hides them.
        for (int i = _instantiatedElements.Count; i < nCharLimit; i++)
        {
            InstantiateNewElement();
        }
    }

    private void ToggleTextAreaInsteadOfBlocks(bool showTextArea)
    {
        // Alpha hides the text area without deactivating it, while the block container is switched
        // off entirely.
        _textAreaCanvasGroup.alpha = showTextArea ? 1 : 0;
        _container.SetActive(!showTextArea);
    }

    private void InstantiateNewElement()
    {
        ModelContainer model = Instantiate(_prefab, _container.transform).GetComponent<ModelContainer>();
        _instantiatedElements.Add(model);
    }

    private void HideAll()
    {
        foreach (ModelContainer model in _instantiatedElements)
        {
            model.gameObject.SetActive(false);
        }
    }

    private void OnInputCharLimitChanged(int nCharLimit)
    {
        PrepareElements(nCharLimit);
        HideAll();
        // Redraws with an empty string rather than the current value, so blocks show empty until
        // the next value arrives.
        OnInputValueChanged("", _inputData.CaretPosition.Value, _inputData.ShowPlaceHolder.Value);
    }

    private void OnInputValueChanged(string input, int caretPosition, bool showPlaceHolder)
    {
        // A zero limit falls back to MaxChars. For example, with limit 5, input "ab" and
        // placeholders shown, blocks 0 and 1 hold the letters and blocks 2 to 4 are empty. Blocks
        // past index 4 keep the state HideAll left them in.
        int limitChar = _inputData.CharLimit.Value == 0 ? MaxChars : _inputData.CharLimit.Value;
        int inputCount = input.Length;
        for (int i = _instantiatedElements.Count; i < limitChar; i++)
        {
            InstantiateNewElement();
        }

        bool hidePlaceholder = ShouldHideBlocksNumber(showPlaceHolder);

        for (int i = 0; i < limitChar; i++)
        {
            ModelContainer model = _instantiatedElements[i];

            // With placeholders, the caret sits in front of the block at the caret index. Without
            // them, it sits behind the previous block, so caret 2 marks block 1, and empty input
            // puts a back caret on block 0.
            bool hasCaret = !hidePlaceholder && caretPosition == i;
            bool hasBackCaret = hidePlaceholder && (caretPosition == i + 1 || (i == 0 && inputCount == 0));

            Color characterColor = _defaultColor;
            if (i < inputCount)
            {
                model.SetValue(CreateChar(input[i], hasCaret, hasBackCaret, characterColor, !hidePlaceholder));
                model.gameObject.SetActive(true);
            }
            else if (hidePlaceholder && i != 0)
            {
                model.gameObject.SetActive(false);
            }
            else
            {
                model.SetValue(CreateEmptyChar(hasCaret, hasBackCaret, characterColor, !hidePlaceholder));
                model.gameObject.SetActive(true);
            }
        }
    }

    private void SetCharacter(char character, int index,
        bool hasFrontCaret, bool hasBackCaret, Color color, bool hasUnderline)
    {
        // Creates at most one block per call, so callers step through indexes upward from zero, as
        // both feedback methods do.
        if (index >= _instantiatedElements.Count)
        {
            InstantiateNewElement();
        }

        ModelContainer model = _instantiatedElements[index];
        VirtualKeyboardInputFieldCharViewModel charViewModel = CreateChar(character,
            hasFrontCaret, hasBackCaret, color, hasUnderline);

        model.SetValue(charViewModel);
        model.gameObject.SetActive(true);
    }

    private VirtualKeyboardInputFieldCharViewModel CreateEmptyChar(bool hasFronCaret,
        bool hasBackCaret, Color color, bool hasUnderline)
    {
        // The underline uses the text colour, or the same colour at zero alpha when no underline
        // is wanted.
        return new VirtualKeyboardInputFieldCharViewModel("",
            color,
            hasUnderline ? color : color.CopyWithDifferentAlpha(0),
            hasFronCaret,
            hasBackCaret);
    }

    private VirtualKeyboardInputFieldCharViewModel CreateChar(char character,
        bool hasCaret, bool hasBackCaret, Color color, bool hasUnderline)
    {
        return new VirtualKeyboardInputFieldCharViewModel(character.ToString(),
            color,
            hasUnderline ? color : color.CopyWithDifferentAlpha(0),
            hasCaret,
            hasBackCaret);
    }
    
    private bool ShouldHideBlocksNumber(bool showPlaceHolder)
    {
        // The answer length is hidden when the game option asks for it or when the input data says
        // no placeholder should be shown.
        return GameOptions.Instance.HideNumberOfCharactersInputClue.Value
               || !showPlaceHolder;
    }

    private void DisplayCorrectAnswerFeedback(string answer)
    {
        Color correctColor = ColorConstants.Instance.CorrectColor;
        
        // Writes each answer character underlined in the correct colour with no caret. Blocks past
        // the answer length keep their previous state.
        for (int i = 0; i < answer.Length; i++) 
        {
            SetCharacter(answer[i], i, false, false, correctColor, true);   
        }
    }
    
    private void DisplayAnswerFeedback(string answer, string correctAnswer)
    {
        DisplayAnswerFeedback(answer, correctAnswer,
            ColorConstants.Instance.CorrectColor,
            ColorConstants.Instance.WrongColor,
            _missingChar);
    }
    
    private void DisplayAnswerFeedback(string answer, string correctAnswer, Color correctColor, Color wrongColor, char missingChar)
    {
        int correctAnswerLength = correctAnswer.Length;
        int answerLength = answer.Length;
        // Runs to the longer of the two strings, and a position is correct only when both strings
        // have a matching character there. For example, "neko" against "neku" colours n, e and k
        // correct and o wrong. "ne" against "neko" shows n and e correct, then two missing
        // characters in the wrong colour.
        for (int i = 0; i < Mathf.Max(correctAnswerLength, answerLength); i++)
        {
            Color color = i < answerLength && i < correctAnswerLength && correctAnswer[i] == answer[i] ? 
                correctColor : wrongColor;
            
            char displayedChar = i < answerLength ? answer[i] : missingChar;
            SetCharacter(displayedChar, i, false, false,  color, true);
        }
    }
}
