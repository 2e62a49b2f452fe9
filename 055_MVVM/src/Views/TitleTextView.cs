/*
 * Shows the model's Title through BaseReactiveTextView.
 */
using Tools.Interfaces;

namespace MVVM.Views
{
  sealed class TitleTextView : BaseReactiveTextView<ITitle>
  {
    protected override string GetText(ITitle model)
    {
      return model.Title;
    }
  }
}
