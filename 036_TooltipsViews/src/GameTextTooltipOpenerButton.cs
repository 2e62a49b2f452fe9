/*
 * Opens a tooltip when this button is clicked, filling the blueprint with the serialized game text
 * and showing it through the TooltipManager singleton.
 */
using Tools;
using UITools;
using UnityEngine;

namespace Tooltips.Views
{
    public class GameTextTooltipOpenerButton : BasicButton
    {
        [SerializeField]
        private TooltipBlueprint _tooltip;
        [SerializeField]
        private GameText _text;
        [SerializeField]
        private Optional<string> _tooltipTag;
        [SerializeField]
        private Optional<int> _overrideOffset;
        private const string DefaultTooltipTag = "TextTooltipButton";

        protected override void ClickAction()
        { 
            // Without an enabled override, the vertical offset is this button's own rect height,
            // e.g. 40 for a 40-unit-tall button.
            MonoSingleton<TooltipManager>.Instance.Create(_tooltip)
                .SetText((string)_text)
                .SetVerticalOffset(_overrideOffset.Enabled ? _overrideOffset.Value : GetComponent<RectTransform>().rect.height)
                .SetTag(_tooltipTag.Enabled ? _tooltipTag.Value : DefaultTooltipTag)
                .Show();
        }
    }
}
