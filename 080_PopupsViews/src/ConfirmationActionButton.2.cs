/*
 * On click, runs the confirmation action of the popup model held by a parent container, then may
 * close the enclosing screen.
 */
using System.Security;

using UnityEngine;
using UITools;

using Tools;

namespace Popups.Views
{
    public class ConfirmationActionButton : BasicButton
    {
        protected override void ClickAction()
        {
            PopupModel model = GetComponentInParent<PopupModelContainer>().Value;

            // A click does nothing when the container holds no model.
            if (model != null)
            {
                model.ConfirmationAction?.Invoke();
                if(model.ClosePopupOnConfirmation) GetComponentInParent<UIFlow.UIScreenDisplayer>().Screen.Close();
            }
        }
    }
}
