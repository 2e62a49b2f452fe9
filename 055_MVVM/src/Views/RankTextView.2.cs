using MVVM.Interfaces;

/// <summary>
/// Make the parent object listen to a IRankText model and fill in the blank
/// with the model's element.
/// </summary>
namespace MVVM.Views
{
    /// <summary>
    /// A null rank string shows as empty text.
    /// </summary>
    internal sealed class RankTextView : BaseReactiveTextView<IRankText>
    {
        protected override string GetText(IRankText model)
        {
            return model.RankText;
        }
    }
}
