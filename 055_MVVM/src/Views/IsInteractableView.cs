/*
 * Makes the Selectable interactable only while a non-null model's IsInteractable is true.
 */
using MVVM.Interfaces;

namespace MVVM.Views
{
  sealed class IsInteractableView : BaseInteractableSwitcher<IIsInteractable>
  {
    protected override bool ShouldBeInteractable(IIsInteractable model)
    {
      return model.IsInteractable;
    }
  }
}
