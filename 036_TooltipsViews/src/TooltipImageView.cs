/*
 * Shows the tooltip's image, refreshing each time the parent TooltipModelContainer publishes a
 * model.
 */
using UITools;
using UniRx;

namespace Tooltips.Views
{
    public class TooltipImageView : BasicImage
    {
        private void Start()
        {
            GetComponentInParent<TooltipModelContainer>().Property.Subscribe(RefreshView).AddTo(gameObject);
        }

        private void RefreshView(TooltipModel tooltip)
        {
            // A missing model or image hides the whole object instead of clearing the sprite.
            if (tooltip == null || tooltip.Image == null)
            {
                gameObject.SetActive(false);
                return;
            }
            
            gameObject.SetActive(true);
            SetSprite(tooltip.Image);
        }
    }
}
