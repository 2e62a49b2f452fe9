/*
 * On each click, runs the current model's ClickAction if that model implements IClickAction.
 */
using MVVM.Interfaces;
using Tools;
using UITools;

namespace MVVM.Views
{
  public class ClickActionButton : BasicButton
  {
    protected override void ClickAction()
    {
      // The value is read at click time; a model of another type, or a null model, is skipped by
      // the pattern match.
      if (GetComponentInParent<ModelContainer>().ModelProperty.Value is IClickAction clickAction)
        clickAction.ClickAction?.Invoke();
    }
  }
}
