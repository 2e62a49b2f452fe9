/*
 * Shows a kanji tooltip when a text link is clicked. The link ID is looked up as a key in the
 * kanji dictionary, and a found entry is shown with the kanji as the title and its meaning as the
 * text. No known-kanji check is made, and a disabled tag option gives an empty tag.
 */
using InputSystemTools.Views;
using Japanese;
using Tooltips;
using Tools;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(TMPLinkSelector))]
public class KanjiEntryInTextTooltipOpener : MonoBehaviour
{
    [SerializeField] private float _verticalOffset = 60;
    
    [SerializeField] private TooltipBlueprint _tooltip;

    [SerializeField] private KanjidexDictionary _dictionary;
    
    [SerializeField] private Optional<string> _tooltipTag;
    
    private void Start()
    {
        TMPLinkSelector selector = GetComponent<TMPLinkSelector>();
        selector.OnLinkClicked.Subscribe(OnLinkClicked).AddTo(gameObject);
    }
    
    private void OnLinkClicked(TMPLinkClickInfo selectionInfo)
    {
        ShowTooltip(selectionInfo);
    }
    
    private void ShowTooltip(TMPLinkClickInfo selectionInfo)
    {
        var linkInfo = selectionInfo.LinkInfo;
        string key = linkInfo.GetLinkID();
        KanjiEntry kanji = _dictionary.Get(key);
        // Link IDs not present in the dictionary are ignored without showing anything.
        if (kanji == null) return;

        TooltipManager.Instance.Create(_tooltip)
            .SetVerticalOffset(_verticalOffset)
            .SetText(GetTooltipText(kanji))
            .SetTitle(GetTootltipTitle(kanji))
            .SetTag(_tooltipTag.Enabled ? _tooltipTag.Value : "")
            .Show();
    }

    private string GetTooltipText(KanjiEntry kanji)
    {
        return kanji.Meaning;
    }

    private string GetTootltipTitle(KanjiEntry kanji)
    {
        // The title is the single kanji character converted to a string.
        return kanji.Kanji.ToString();
    }
}
