/*
 * Keeps this text showing the description of the parent container's current popup model, and
 * clears it to an empty string whenever the model is null.
 */
using UnityEngine;
using TextTools;
using UniRx;

namespace Popups.Views
{
   public class DescriptionTextView : BasicText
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
            SetText("");
            return;
         }
         SetText(model.Description);
      }
   }
}
