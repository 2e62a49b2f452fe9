/*
 * On click, opens a tooltip from the serialized blueprint, using the assigned hanko's description,
 * cast to string, as its text.
 */
using Tooltips;
using Tools;
using UITools;
using UnityEngine;

public class HankoTooltipOpenerButton : BasicButton
{
    [SerializeField] private TooltipBlueprint _tooltip;

    [SerializeField] private HankoData _hanko;

    protected override void ClickAction()
    {
        TooltipManager.Instance.Create(_tooltip)
            .SetText((string)_hanko.Description)
            .Show();
    }
}
