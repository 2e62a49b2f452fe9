/*
 * Shows the popup model's image from a parent container, following each model change, and hides
 * this GameObject when there is no model or no image.
 */
using UITools;
using UnityEngine;

using Tools;
using UniRx;

namespace Popups.Views
{
    public class ImageView : BasicImage
    {
        void Start()
        {
            GetComponentInParent<PopupModelContainer>().Property
                .Subscribe(RefreshView)
                .AddTo(gameObject);
        }

        private void RefreshView(PopupModel model) 
        {
            if(model == null) 
            {
                gameObject.SetActive(false);
                return;
            }
            
            // The sprite is still set when the image is null, leaving the hidden object with no
            // sprite.
            gameObject.SetActive(model.Image != null);
            SetSprite(model.Image);
        }
    }
}
