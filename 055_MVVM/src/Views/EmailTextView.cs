/*
 * Shows the model's Email through BaseReactiveTextView.
 */
using Tools.Interfaces;

namespace MVVM.Views
{
  sealed class EmailTextView : BaseReactiveTextView<IEmail>
  {
    protected override string GetText(IEmail model)
    {
      return model.Email;
    }
  }
}
