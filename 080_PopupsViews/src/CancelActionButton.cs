/*
 * On click, reads the popup model from the nearest parent container, runs its cancel callback if
 * one is set, then closes the enclosing screen when the model asks for it.
 */
using UITools;
using UIFlow;

namespace Popups.Views
{
   public class CancelActionButton : BasicButton
   {
      protected override void ClickAction()
      {
         var popupModelContainer = GetComponentInParent<PopupModelContainer>();
         var popupModel          = popupModelContainer.Value;

         // With no model there is nothing to invoke or close.
         if (popupModel == null)
            return;

         popupModel.CancelAction?.Invoke();

         if (popupModel.ClosePopupOnCancel)
            GetComponentInParent<UIScreenDisplayer>().Screen.Close();
      }
   }
}
