/*
 * Shows the current micro message's image, and hides this object when there is no message or no
 * image.
 */
using UITools;
using UniRx;
using UnityEngine;

namespace MicroMessages.Views
{
    public class MicroMessageImageView : BasicImage
    {
        private void Start()
        {
            var container = GetComponentInParent<MicroMessageModelDataContainer>();
            // The subscription lives until the object is destroyed, so it keeps receiving changes
            // after SetActive(false) and can show the image again.
            container.Property
                .Subscribe(microMessage =>
                {
                    if (microMessage == null || microMessage.Image == null)
                    {
                        gameObject.SetActive(false);
                        return;
                    }

                    gameObject.SetActive(true);
                    SetSprite(microMessage.Image);
                })
                .AddTo(gameObject);
        }
    }
}
