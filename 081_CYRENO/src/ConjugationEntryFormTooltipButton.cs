/*
 * Button that opens a tooltip explaining the current conjugated entry's form. Start subscribes to
 * the parent container and enables the button only while an entry is set and its form has a
 * tooltip for that entry's type and category. ClickAction then builds the tooltip from the same
 * entry, offsets it by the button's height and tags it with TooltipTag.
 */
using Tools;
using Tooltips;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UITools;

public class ConjugationEntryFormTooltipButton : BasicButton
{
    private const string TooltipTag = "ConjugationTitle";
    
    [SerializeField] private TooltipBlueprint _tooltip = null;
    private ConjugatedEntryDataContainer _data = null;

    protected override void Start()
    {
        base.Start();

        _data = GetComponentInParent<ConjugatedEntryDataContainer>();

        _data.Property.Subscribe(entry =>
        {
            Enable(entry != null && entry.Form.HasTooltip(entry.Type, entry.Category));
        }).AddTo(gameObject);
    }

    protected override void ClickAction()
    {
        ConjugatedEntry conjugatedEntry = _data.Property.Value;

        TooltipManager.Instance
            .Create(_tooltip)
            .SetText(conjugatedEntry.Form.GeAdditionalInformation(conjugatedEntry.Type, conjugatedEntry.Category))
            .SetTitle(conjugatedEntry.Form.FullText)
            .SetVerticalOffset(gameObject.GetComponent<RectTransform>().rect.height)
            .SetTag(TooltipTag)
            .Show();
    }
}
