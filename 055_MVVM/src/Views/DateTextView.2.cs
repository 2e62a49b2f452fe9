using MVVM.Interfaces;

/// <summary>
/// Make the parent object listen to a IDateText model and fill in the blank
/// with the model's element.
/// </summary>
namespace MVVM.Views
{
    /// <summary>
    /// A null date string shows as empty text.
    /// </summary>
    internal sealed class DateTextView : BaseReactiveTextView<IDateText>
    {
        protected override string GetText(IDateText model)
        {
            return model.DateText;
        }
    }
}
