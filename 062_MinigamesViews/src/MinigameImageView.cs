/*
 * Shows the sprite of the minigame held by the parent data container, and disables the image while
 * the container holds no minigame.
 */
using Ralvizo.UITools;
using UniRx;

namespace Minigames.Views
{
    internal sealed class MinigameImageView : BasicImage
    {
        private void Start()
        {
            var container = GetComponentInParent<MinigameDataContainer>();
            container.Property.Subscribe(m =>
            {
                if (m == null)
                {
                    SetEnable(false);
                    return;
                }

                SetEnable(true);
                SetSprite(m.Image);
            }).AddTo(gameObject);
        }
    }
}
