/*
 * Shows the true object when DisplayLock is true; otherwise it shows the false object.
 */
using MVVM.Interfaces;

namespace MVVM.Views
{
  public class LockRelatedSwitcherView : BaseReactiveSwitcherView<IDisplayLock>
  {
    protected override bool ShouldDisplay(IDisplayLock model)
    {
      return model.DisplayLock;
    }
  }
}
