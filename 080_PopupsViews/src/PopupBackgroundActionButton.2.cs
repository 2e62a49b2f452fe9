/*
 * On a background click, closes the enclosing screen when no model is set or the model allows
 * closing from the background.
 */
using UIFlow;
using UITools;


namespace Popups.Views
{
    public class PopupBackgroundActionButton : BasicButton
    {
        protected override void ClickAction()
        {
            PopupModel model = GetComponentInParent<PopupModelContainer>().Value;
            if (model == null || model.ClosePopupOnBackground)
            {
                GetComponentInParent<UIScreenDisplayer>().Screen.Close();
            }
        }
    }
}
