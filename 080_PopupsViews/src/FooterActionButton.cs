/*
 * On click, runs the footer callback of the parent container's popup model if one is set, and
 * closes the enclosing screen depending on a flag of the model. A null model does nothing.
 */
using UITools;
using UIFlow;

namespace Popups.Views
{
   public class FooterActionButton : BasicButton
   {
      protected override void ClickAction()
      {
         var popupModelContainer = GetComponentInParent<PopupModelContainer>();
         var popupModel          = popupModelContainer.Value;

         if (popupModel == null)
            return;

         popupModel.FooterAction?.Invoke();

         if (popupModel.ClosePopupOnConfirmation)
            GetComponentInParent<UIScreenDisplayer>().Screen.Close();
      }
   }
}
