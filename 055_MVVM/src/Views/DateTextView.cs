/*
 * Shows the model's DateText through BaseReactiveTextView.
 */
using MVVM.Interfaces;

namespace MVVM.Views
{
  sealed class DateTextView : BaseReactiveTextView<IDateText>
  {
    protected override string GetText(IDateText model)
    {
      return model.DateText;
    }
  }
}
