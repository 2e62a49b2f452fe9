/*
 * Shows the model's Name through BaseReactiveTextView.
 */
using Tools.Interfaces;

namespace MVVM.Views
{
  sealed class NameTextView : BaseReactiveTextView<IName>
  {
    protected override string GetText(IName model)
    {
      return model.Name;
    }
  }
}
