/*
 * Shows the model's RankText through BaseReactiveTextView.
 */
using MVVM.Interfaces;

namespace MVVM.Views
{
  sealed class RankTextView : BaseReactiveTextView<IRankText>
  {
    protected override string GetText(IRankText model)
    {
      return model.RankText;
    }
  }
}
