/*
 * Shows or hides this object to match whether the parent container's current popup model has a
 * cancel button, following every change of that model.
 */
using UnityEngine;
using UniRx;

namespace Popups.Views
{
   public class CancelButtonDisplayView : MonoBehaviour
   {
      private void Start()
      {
         var popupModelContainer = GetComponentInParent<PopupModelContainer>();
         popupModelContainer
            .Property
            .Subscribe (OnModelCahnged)
            .AddTo     (gameObject);
         return;

         void OnModelCahnged(PopupModel popup)
         {
            Show(popup != null && popup.HasCancelButton);
         }
      }

      private void Show(bool show)
      {
         gameObject.SetActive(show);
      }
   }
}
