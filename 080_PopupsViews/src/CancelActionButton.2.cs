/*
 * On click, runs the cancel action of the popup model held by a parent container, then may close
 * the enclosing screen.
 */
using UIFlow;
using UITools;

using UnityEngine;

using Tools;

namespace Popups.Views
{
    public class CancelActionButton : BasicButton
    {
        protected override void ClickAction()
        {
            PopupModel model = GetComponentInParent<PopupModelContainer>().Value;

            if (model != null)
            {
                model.CancelAction?.Invoke();
                // The close happens after the cancel action runs, and only when the model's
                // cancel-close flag is set.
                if(model.ClosePopupOnCancel) GetComponentInParent<UIScreenDisplayer>().Screen.Close();
            }
        }
    }
}
