/*
 * Shows a radical tooltip when a text link is clicked. The link ID holds the radical's Unicode
 * code point in hexadecimal. It is converted to a character and looked up in the radical
 * dictionary, and a found radical is shown with a "radical (reading)" title and its meaning.
 */
using System;
using InputSystemTools.Views;
using Japanese;
using TMPro;
using Tooltips;
using Tools;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(TMPLinkSelector))]
internal sealed class KanjiRadicalInTextTooltipOpened : MonoBehaviour
{
    [SerializeField] private float _verticalOffset = 60;

    [SerializeField] private TooltipBlueprint _tooltip;

    [SerializeField] private KanjiRadicalDictionary _dictionary;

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

    private string GetRadicalFromLink(string linkKey)
    {
        // For example, ID "41" parses to 65 and becomes "A". A non-hex ID makes int.Parse throw
        // FormatException, and an out-of-range value makes ConvertFromUtf32 throw.
        return char.ConvertFromUtf32(int.Parse(linkKey, System.Globalization.NumberStyles.HexNumber));
    }

    private void ShowTooltip(TMPLinkClickInfo selectionInfo)
    {
        var linkInfo = selectionInfo.LinkInfo;
        string key = linkInfo.GetLinkID();
        string radicalAsString = GetRadicalFromLink(key);
        KanjiRadicalEntry radical = _dictionary.Get(radicalAsString);
        // Radicals missing from the dictionary show no tooltip.
        if (radical == null) return;

        TooltipManager.Instance.Create(_tooltip)
            .SetVerticalOffset(_verticalOffset)
            .SetTitle(GetTootltipTitle(radical))
            .SetText(GetTooltipText(radical))
            .SetTag(_tooltipTag.Enabled ? _tooltipTag.Value : "")
            .Show();
    }

    private string GetTooltipText(KanjiRadicalEntry radical)
    {
        return radical.Meaning;
    }

    private string GetTootltipTitle(KanjiRadicalEntry radical)
    {
        // The title puts the Japanese field in parentheses after the radical.
        return $"{radical.Radical} ({radical.Japanese})";
    }
}
