/*
 * Shows the model's Hint through BaseReactiveTextView.
 */
using Tools.Interfaces;

namespace MVVM.Views
{
  sealed class HintTextView : BaseReactiveTextView<IHint>
  {
    protected override string GetText(IHint model)
    {
      return model.Hint;
    }
  }
}
