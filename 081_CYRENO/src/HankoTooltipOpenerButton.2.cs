/*
 * Button that, when clicked, opens the configured tooltip filled with the hanko's description
 * text.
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
        MonoSingleton<TooltipManager>.Instance.Create(_tooltip).SetText((string)_hanko.Description).Show();
    }
}
