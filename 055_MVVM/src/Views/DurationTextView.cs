/*
 * Shows the model's DurationText through BaseReactiveTextView.
 */
using MVVM.Interfaces;

namespace MVVM.Views
{
  sealed class DurationTextView : BaseReactiveTextView<IDurationText>
  {
    protected override string GetText(IDurationText model)
    {
      return model.DurationText;
    }
  }
}
