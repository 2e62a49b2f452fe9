/*
 * Shows the model's Text through BaseReactiveTextView.
 */
using Tools.Interfaces;

namespace MVVM.Views
{
  sealed class TextView : BaseReactiveTextView<IText>
  {
    protected override string GetText(IText model)
    {
      return model.Text;
    }
  }
}
