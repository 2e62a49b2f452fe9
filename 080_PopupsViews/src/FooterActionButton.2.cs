/*
 * On click, runs the footer action of the popup model held by a parent container, then may close
 * the enclosing screen.
 */
using UIFlow;
using UITools;

using UnityEngine;

using Tools;

namespace Popups.Views
{
    public class FooterActionButton : BasicButton
    {
        protected override void ClickAction()
        {
            PopupModel model = GetComponentInParent<PopupModelContainer>().Value;

            // A click does nothing when the container holds no model.
            if (model != null)
            {
                model.FooterAction?.Invoke();
                if(model.ClosePopupOnConfirmation) GetComponentInParent<UIScreenDisplayer>().Screen.Close();
            }
        }
    }
}
