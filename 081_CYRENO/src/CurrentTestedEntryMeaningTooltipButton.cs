/*
 * On click, reads the word under test from the parent TestDataContainer and shows a tooltip, built
 * from the serialized blueprint, holding that word's meaning.
 */
using Tooltips;
using UITools;
using UnityEngine;

internal sealed class CurrentTestedEntryMeaningTooltipButton : BasicButton
{
    [SerializeField] private TooltipBlueprint _tooltip;

    protected override void ClickAction()
    {
        DictionaryEntry entryA = GetComponentInParent<TestDataContainer>().CurrentTestedWord;
        ShowTooltip(entryA);
    }

    private void ShowTooltip(DictionaryEntry dictionaryEntry)
    {
        TooltipManager.Instance.Create(_tooltip).SetText(dictionaryEntry.Meaning).Show();
    }
}
