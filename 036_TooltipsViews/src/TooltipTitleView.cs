/*
 * Shows the tooltip title on each change from the parent TooltipModelContainer and hides the
 * object when there is no model or the title is null or empty.
 */
using TextTools;
using UniRx;

namespace Tooltips.Views
{
    public class TooltipTitleView : BasicText
    {
        private void Start()
        {
            GetComponentInParent<TooltipModelContainer>().Property.Subscribe(OnDataChanged).AddTo(gameObject);
        }

        private void OnDataChanged(TooltipModel tooltip)
        {
            if (tooltip == null || string.IsNullOrEmpty(tooltip.Title))
            {
                gameObject.SetActive(false);
                return;
            }
            
            gameObject.SetActive(true);
            SetText(tooltip.Title);
        }
    }
}
