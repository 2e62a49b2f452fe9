/*
 * A click on the popup background closes the enclosing screen when there is no model or when the
 * model's ClosePopupOnBackground is true. Otherwise the click does nothing.
 */
using UITools;
using UIFlow;
using UnityEngine.UI;

namespace Popups.Views
{
   public class PopupBackgroundActionButton : BasicButton
   {
      protected override void ClickAction()
      {
         var popupModelContainer = GetComponentInParent<PopupModelContainer>();
         var popupModel          = popupModelContainer.Value;

         if (popupModel == null || popupModel.ClosePopupOnBackground)
            GetComponentInParent<UIScreenDisplayer>().Screen.Close();
      }
   }
}
