/*
 * Shows the model's ScoreText through BaseReactiveTextView.
 */
using MVVM.Interfaces;

namespace MVVM.Views
{
  sealed class ScoreTextView : BaseReactiveTextView<IScoreText>
  {
    protected override string GetText(IScoreText model)
    {
      return model.ScoreText;
    }
  }
}
