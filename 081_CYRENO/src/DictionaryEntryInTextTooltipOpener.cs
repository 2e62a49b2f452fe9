/*
 * Shows a dictionary-word tooltip when a link in the sibling text is clicked. The link ID is used
 * as a key in the assigned Japanese word dictionary, and a found entry is shown with its meaning,
 * furigana settings, a vertical offset and an optional tag.
 */
using InputSystemTools.Views;
using Japanese;
using TextTools;
using Tooltips;
using Tools;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(TMPLinkSelector))]
public class DictionaryEntryInTextTooltipOpener : MonoBehaviour
{
    [SerializeField] private float _verticalOffset = 60;
    
    [SerializeField] private TooltipBlueprint _tooltip;

    [SerializeField] private JapaneseWordDictionary _dictionary;
    
    [SerializeField] private Optional<string> _tooltipTag;

    [SerializeField] private FuriganaSaveDataHolder _furiganaSaveData;

    private void Start()
    {
        TMPLinkSelector selector = GetComponent<TMPLinkSelector>();
        // AddTo ties the subscription to this GameObject, so it ends when the object is destroyed.
        selector.OnLinkClicked.Subscribe(OnLinkClicked).AddTo(gameObject);
    }
    
    private void OnLinkClicked(TMPLinkClickInfo selectionInfo)
    {
        ShowWordTooltip(selectionInfo);
    }
    
    private void ShowWordTooltip(TMPLinkClickInfo selectionInfo)
    {
        var linkInfo = selectionInfo.LinkInfo;
        string key = linkInfo.GetLinkID();
        DictionaryEntry japaneseWord = _dictionary.Get(key);
        // Keys missing from the dictionary do nothing.
        if (japaneseWord == null) return;

        // The entry is always passed as known, so its meaning is shown. A disabled tag option
        // yields an empty tag.
        TooltipManager.Instance.Create(_tooltip)
            .FillTooltipWithEntry(japaneseWord, true, _furiganaSaveData)
            .SetVerticalOffset(_verticalOffset)
            .SetTag(_tooltipTag.Enabled ? _tooltipTag.Value : "")
            .Show();
    }
}
