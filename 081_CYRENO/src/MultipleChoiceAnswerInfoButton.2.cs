/*
 * Opens a tooltip for the Japanese word behind the parent multiple-choice answer button when
 * clicked. A button without a word does nothing.
 */
using System.Diagnostics.CodeAnalysis;
using Tooltips;
using Tools;
using UITools;
using UnityEngine;
using UnityEngine.UI;

internal sealed class MultipleChoiceAnswerInfoButton : BasicButton
{
    private const string TooltipTag = "multipleAnswerInfo";

    [SerializeField] private TooltipBlueprint _tooltip;
    [SerializeField] private TextFormatter _tootltipTitleFormatter;
    [SerializeField] private FuriganaSaveDataHolder _furiganaSaveData;

    private QuestionMultipleAnswerButton _answerButton;

    private void Awake()
    {
        _answerButton = GetComponentInParent<QuestionMultipleAnswerButton>();
    }

    [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
    protected override void ClickAction()
    {
        JapaneseWord word = _answerButton.JapaneseWord;
        if (word == null)
        {
            return;
        }

        // The tooltip is offset vertically by this button's own height and carries a constant tag.
        // The true flag, the title formatter and the furigana save data are passed to the fill
        // helper as they are.
        TooltipManager.Instance
            .Create(_tooltip)
            .FillTooltipWithJapaneseWord(word, true, _tootltipTitleFormatter, _furiganaSaveData)
            .SetVerticalOffset(GetComponent<RectTransform>().rect.height)
            .SetTag(TooltipTag)
            .Show();
    }
}
