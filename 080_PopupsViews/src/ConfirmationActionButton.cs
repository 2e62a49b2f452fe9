/*
 * On click, reads the popup model from the nearest parent container, runs its confirmation
 * callback if one is set, then closes the enclosing screen when the model asks for it.
 */
using UITools;
using UIFlow;

namespace Popups.Views
{
   public class ConfirmationActionButton : BasicButton
   {
      protected override void ClickAction()
      {
         var popupModelContainer = GetComponentInParent<PopupModelContainer>();
         var popupModel          = popupModelContainer.Value;

         if (popupModel == null)
            return;

         popupModel.ConfirmationAction?.Invoke();

         if (popupModel.ClosePopupOnConfirmation)
            GetComponentInParent<UIScreenDisplayer>().Screen.Close();
      }
   }
}
