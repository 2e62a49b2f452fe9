/*
 * Shows the image of the parent container's current popup model, following every change, and hides
 * this object when the model is null or has no image.
 */
using UnityEngine;
using UITools;
using UniRx;

namespace Popups.Views
{
   public class ImageView : BasicImage
   {
      private void Start()
      {
         var popupModelContainer = GetComponentInParent<PopupModelContainer>();
         popupModelContainer
            .Property
            .Subscribe (RefreshView)
            .AddTo     (gameObject);
      }

      private void RefreshView(PopupModel model)
      {
         if (model == null)
         {
            gameObject.SetActive(false);
            return;
         }
         // The object stays active only for a non-null Image, but the sprite is still assigned
         // either way.
         gameObject.SetActive(model.Image != null);
         SetSprite(model.Image);
      }
   }
}
