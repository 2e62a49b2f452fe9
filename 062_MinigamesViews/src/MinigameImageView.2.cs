/*
 * Mirrors the minigame held by the nearest parent data container into this image. A null minigame
 * hides the image, and any other minigame shows it with that minigame's sprite.
 */
using UITools;
using UniRx;

namespace Minigames.Views
{
    sealed class MinigameImageView : BasicImage
    {
        void Start()
        {
            GetComponentInParent<MinigameDataContainer>()
                .Property.Subscribe(m => 
                                    {
                                        if (m == null)
                                        {
                                            // The old sprite is not cleared here, because
                                            // disabling the image is enough to hide it.
                                            SetEnable(false);
                                        }
                                        else
                                        {
                                            SetEnable(true);
                                            SetSprite(m.Image);
                                        }
                                    })
                .AddTo(gameObject);
        }
    }
}
