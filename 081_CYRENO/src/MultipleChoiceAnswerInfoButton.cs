/*
 * On click, opens a tooltip for the Japanese word of the enclosing multiple-choice answer button,
 * then tags and shows it. The tooltip is filled with the word, the title formatter and the
 * furigana save data. It is offset vertically by this button's own height. Clicks do nothing when
 * the button has no word.
 */
using Tools;
using Tooltips;
using UITools;
using UnityEngine;

sealed class MultipleChoiceAnswerInfoButton : BasicButton
{
    const string TooltipTag = "multipleAnswerInfo";

    [SerializeField] TooltipBlueprint _tooltip;
    [SerializeField] TextFormatter _tootltipTitleFormatter;
     
    [SerializeField]
    FuriganaSaveDataHolder _furiganaSaveData;

    QuestionMultipleAnswerButton _answerButton;
    
    void Awake()
    {
        _answerButton = GetComponentInParent<QuestionMultipleAnswerButton>();
    }

    protected override void ClickAction()
    {
        if (_answerButton.JapaneseWord == null)
        {
            return;
        }

        // The rect height becomes the vertical offset; for example, a button 40 units tall shifts
        // the tooltip by 40.
        var panelRect = GetComponent<RectTransform>().rect;
        float panelHeight = panelRect.height;

        var tooltipData = TooltipManager.Instance
            .Create(_tooltip)
            .FillTooltipWithJapaneseWord(_answerButton.JapaneseWord, true, _tootltipTitleFormatter, _furiganaSaveData)
            .SetVerticalOffset(panelHeight);

        tooltipData
            .SetTag(TooltipTag)
            .Show();
    }
}
