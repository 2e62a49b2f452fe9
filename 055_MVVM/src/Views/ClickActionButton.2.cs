using MVVM.Interfaces;
using Tools;
using UITools;

/// <summary>
/// Make the button call the ClickAction of the model.
/// </summary>
namespace MVVM.Views
{
    public class ClickActionButton : BasicButton
    {
        protected override void ClickAction()
        {
            // The model is read at click time. A model without IClickAction, or with a null
            // action, does nothing.
            var model = GetComponentInParent<ModelContainer>().ModelProperty.Value;
            if (model is IClickAction clickAction) clickAction.ClickAction?.Invoke();
        }
    }
}
