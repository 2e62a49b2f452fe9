/*
 * Draws the virtual keyboard's input as a row of character blocks, one pooled prefab instance per
 * slot, or as a plain text area when the character limit is zero. While enabled, it listens to the
 * input data. Limit changes prepare and clear the blocks. Value, caret and placeholder changes are
 * combined and redrawn at most once per frame. Answer notifications recolour the blocks. Blocks
 * are only ever added to the pool and are switched on and off instead of destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using InputSystemTools.VirtualKeyboards;
using Tools;
using TMPro;
using UniRx;
using UnityEngine;

public sealed class VirtualKeyboardInputFieldLimitedCharactersSetter : MonoBehaviour
{
    const int MaxChars = 30;

    [SerializeField] GameObject _prefab;
    [SerializeField] GameObject _container;

    [SerializeField] VirtualKeyboardInputData _inputData;

    [Header("Text Area")]
    [SerializeField] CanvasGroup _textAreaCanvasGroup;
    [SerializeField] TMP_Text _textAreaText;
    [SerializeField] Color _defaultColor = Color.black;

    [Header("Answer feedback")]
    [SerializeField] char _missingChar;

    /// <summary>
    /// Pool of block instances in slot order: index i always displays character i, and the list
    /// only grows.
    /// </summary>
    readonly List<ModelContainer> _instantiatedElements = new List<ModelContainer>();

    CompositeDisposable _disposable;

    void Awake()
    {
        _textAreaText.color = _defaultColor;
    }

    void OnEnable()
    {
        // Disposing any previous set first keeps a repeated OnEnable from doubling the
        // subscriptions.
        ClearDisposable();
        _disposable = new CompositeDisposable();

        _inputData.CharLimit.Subscribe(OnInputCharLimitChanged).AddTo(_disposable);
        // CombineLatest waits until all three streams have emitted, then fires on any change.
        // ThrottleFrame(0, EndOfFrame) collapses several changes within one frame into a single
        // redraw with the latest values.
        _inputData.ValueProperty.CombineLatest(_inputData.CaretPosition, _inputData.ShowPlaceHolder, (v, c, p) => (v, c, p))
            .ThrottleFrame(0, FrameCountType.EndOfFrame)
            .Subscribe(t => OnInputValueChanged(t.v, t.c, t.p))
            .AddTo(_disposable);
        _inputData.OnCorrectAnswer.Subscribe(DisplayCorrectAnswerFeedback).AddTo(_disposable);
        _inputData.OnWrongAnswer.Subscribe(t => DisplayAnswerFeedback(t.answer, t.correctAnswer)).AddTo(_disposable);
    }

    void OnDisable()
    {
        ClearDisposable();
    }

    void ClearDisposable()
    {
        if (_disposable != null)
        {
            _disposable.Dispose();
            _disposable = null;
        }
    }

    void PrepareElements(int nCharLimit)
    {
        // A limit of 0 means no limit, so the text area is shown and no blocks are pre-created
        // here.
        bool showTextArea = nCharLimit == 0;
        ToggleTextAreaInsteadOfBlocks(showTextArea);
        if (showTextArea) return;

        // Creates only the missing instances; for example, 5 existing blocks and a limit of 8 adds
        // 3.
        for (int i = _instantiatedElements.Count; i < nCharLimit; i++)
        {
            InstantiateNewElement();
        }
    }

    void ToggleTextAreaInsteadOfBlocks(bool showTextArea)
    {
        // The text area is hidden through alpha, so its GameObject stays active, while the block
        // container is deactivated.
        _textAreaCanvasGroup.alpha = showTextArea ? 1 : 0;
        _container.SetActive(!showTextArea);
    }

    void InstantiateNewElement()
    {
        ModelContainer newElement = Instantiate(_prefab, _container.transform).GetComponent<ModelContainer>();
        _instantiatedElements.Add(newElement);
    }

    void HideAll()
    {
        foreach (var element in _instantiatedElements)
        {
            element.gameObject.SetActive(false);
        }
    }

    void OnInputCharLimitChanged(int nCharLimit)
    {
        PrepareElements(nCharLimit);
        // Hiding everything first clears blocks left over from a longer previous limit. The redraw
        // then uses empty input with the current caret and placeholder state.
        HideAll();
        OnInputValueChanged("", _inputData.CaretPosition.Value, _inputData.ShowPlaceHolder.Value);
    }

    void OnInputValueChanged(string input, int caretPosition, bool showPlaceHolder)
    {
        // Blocks are still filled when there is no limit, though their container stays hidden. For
        // example, limit 0 fills 30 blocks and limit 5 fills 5.
        int nMaxChars = _inputData.CharLimit.Value == 0 ? MaxChars : _inputData.CharLimit.Value;
        // Characters beyond nMaxChars are not drawn, because the loop below stops at nMaxChars.
        int nInputChars = input.Length;

        for (int i = _instantiatedElements.Count; i < nMaxChars; i++)
        {
            InstantiateNewElement();
        }

        // When the block count is hidden, by the game option or because no placeholder is shown,
        // only typed characters plus block 0 are displayed, without underlines. The caret then
        // sits behind a character instead of in front of a slot.
        bool hideBlocksNumber = ShouldHideBlocksNumber(showPlaceHolder);

        for (int i = 0; i < nMaxChars; i++)
        {
            ModelContainer element = _instantiatedElements[i];
            // The front caret marks the slot the caret is at; the back caret marks the character
            // just before it, or block 0 when the input is empty. For example, with input "ab" and
            // caret 2, visible-count mode puts the front caret on block 2, and hidden mode puts
            // the back caret on block 1.
            bool hasFrontCaret = !hideBlocksNumber && caretPosition == i;
            bool hasBackCaret = hideBlocksNumber && (caretPosition == i + 1 || (i == 0 && nInputChars == 0));
            Color color = _defaultColor;

            if (i < nInputChars)
            {
                element.SetValue(CreateChar(input[i], hasFrontCaret, hasBackCaret, color, hasUnderline: !hideBlocksNumber));
                element.gameObject.SetActive(true);
            }
            else if (!hideBlocksNumber || i == 0)
            {
                element.SetValue(CreateEmptyChar(hasFrontCaret, hasBackCaret, color, hasUnderline: !hideBlocksNumber));
                element.gameObject.SetActive(true);
            }
            else
                element.gameObject.SetActive(false);
        }
    }

    void SetCharacter(char character, int index, bool hasFrontCaret, bool hasBackCaret, Color color, bool hasUnderline)
    {
        // Grows the pool by one block at a time. This holds because both callers write indexes in
        // ascending order from 0, so index never exceeds Count.
        if (index >= _instantiatedElements.Count)
        {
            InstantiateNewElement();
        }

        ModelContainer blockElement = _instantiatedElements[index];
        var newChar = CreateChar(character, hasFrontCaret, hasBackCaret, color, hasUnderline);
        blockElement.SetValue(newChar);
        blockElement.gameObject.SetActive(true);
    }

    VirtualKeyboardInputFieldCharViewModel CreateEmptyChar(bool hasFronCaret, bool hasBackCaret, Color color, bool hasUnderline)
    {
        // Without an underline, the underline uses a copy of the colour with alpha set to 0, so it
        // is invisible but still present.
        return new VirtualKeyboardInputFieldCharViewModel("", color, hasUnderline ? color : color.CopyWithDifferentAlpha(0), hasFronCaret, hasBackCaret);
    }

    VirtualKeyboardInputFieldCharViewModel CreateChar(char character, bool hasCaret, bool hasBackCaret, Color color, bool hasUnderline)
    {
        return new VirtualKeyboardInputFieldCharViewModel(
            character.ToString(),
            color,
            hasUnderline ? color : color.CopyWithDifferentAlpha(0),
            hasCaret,
            hasBackCaret);
    }

    bool ShouldHideBlocksNumber(bool showPlaceHolder)
    {
        return GameOptions.Instance.HideNumberOfCharactersInputClue.Value || !showPlaceHolder;
    }

    void DisplayCorrectAnswerFeedback(string answer)
    {
        // Only the answer's own slots are recoloured, with no carets. Blocks after them keep
        // whatever they showed before.
        for (int i = 0; i < answer.Length; i++)
        {
            SetCharacter(answer[i], i, false, false, ColorConstants.Instance.CorrectColor, true);
        }
    }

    void DisplayAnswerFeedback(string answer, string correctAnswer)
    {
        DisplayAnswerFeedback(answer, correctAnswer, ColorConstants.Instance.CorrectColor, ColorConstants.Instance.WrongColor, _missingChar);
    }

    void DisplayAnswerFeedback(string answer, string correctAnswer, Color correctColor, Color wrongColor, char missingChar)
    {
        int correctAnswerLength = correctAnswer.Length;
        int answerLength = answer.Length;

        // Walks the longer of the two strings. For example, answer "ab" against correct "axc"
        // gives slot 0 'a' in the correct colour, slot 1 'b' in the wrong colour, and slot 2 the
        // missing char in the wrong colour.
        for (int i = 0; i < Mathf.Max(correctAnswerLength, answerLength); i++)
        {
            Color charColor = i < answerLength && i < correctAnswerLength && correctAnswer[i] == answer[i] ? correctColor : wrongColor;
            char charToDisplay = i < answerLength ? answer[i] : missingChar;

            SetCharacter(charToDisplay, i, false, false, charColor, true);
        }
    }
}
