/*
 * Shows the model's Description through BaseReactiveTextView.
 */
using Tools.Interfaces;

namespace MVVM.Views
{
  sealed class DescriptionTextView : BaseReactiveTextView<IDescription>
  {
    protected override string GetText(IDescription model)
    {
      return model.Description;
    }
  }
}
