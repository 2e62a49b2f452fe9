using MVVM.Interfaces;

/// <summary>
/// Make the parent object listen to a IDurationText model and fill in the blank
/// with the model's element.
/// </summary>
namespace MVVM.Views
{
    /// <summary>
    /// A null duration string shows as empty text.
    /// </summary>
    internal sealed class DurationTextView : BaseReactiveTextView<IDurationText>
    {
        protected override string GetText(IDurationText model)
        {
            return model.DurationText;
        }
    }
}
