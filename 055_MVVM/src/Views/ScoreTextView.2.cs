using MVVM.Interfaces;

/// <summary>
/// Make the parent object listen to a IScoreText model and fill in the blank
/// with the model's element.
/// </summary>
namespace MVVM.Views
{
    /// <summary>
    /// A null score string shows as empty text.
    /// </summary>
    internal sealed class ScoreTextView : BaseReactiveTextView<IScoreText>
    {
        protected override string GetText(IScoreText model)
        {
            return model.ScoreText;
        }
    }
}
