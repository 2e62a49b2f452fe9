/*
 * A button that, on click, shows a tooltip for the dictionary entry held by the nearest
 * DictionaryEntryDataContainer up the hierarchy, always treating it as known.
 */
using Tooltips;
using UITools;
using UnityEngine;

public class DictionaryEntryTooltipOpenerButton : BasicButton
{
    private const string DefaultTooltipTag = "DictionaryEntryTooltipButton";
    
    [SerializeField] private Tooltips.TooltipBlueprint _tooltip;

    [SerializeField] private Tools.Optional<string> _tooltipTag;
    
    [SerializeField] private FuriganaSaveDataHolder _furiganaSaveData;

    private DictionaryEntryDataContainer _data;

    private void Awake()
    {
        // The container is looked up once, so it must already be a parent when Awake runs.
        _data = GetComponentInParent<DictionaryEntryDataContainer>();
    }

    protected override void ClickAction()
    {
        // The vertical offset is the button's own height. Without a configured tag,
        // DefaultTooltipTag is used.
        Tooltips.TooltipManager.Instance.Create(_tooltip)
            .FillTooltipWithEntry(_data.Value, true, _furiganaSaveData)
            .SetVerticalOffset(GetComponent<RectTransform>().rect.height)
            .SetTag(_tooltipTag.Enabled ? _tooltipTag.Value : DefaultTooltipTag)
            .Show();
    }
}
