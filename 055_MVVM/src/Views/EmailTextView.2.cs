using Tools.Interfaces;

/// <summary>
/// Make the parent object listen to a IEmail model and fill in the blank
/// with the model's element.
/// </summary>
namespace MVVM.Views
{
    /// <summary>
    /// A null email shows as empty text.
    /// </summary>
    internal sealed class EmailTextView : BaseReactiveTextView<IEmail>
    {
        protected override string GetText(IEmail model)
        {
            return model.Email;
        }
    }
}
