using Tools.Interfaces;

/// <summary>
/// Make the parent object listen to a ITitle model and fill in the blank
/// with the model's element.
/// </summary>
namespace MVVM.Views
{
    /// <summary>
    /// A null title shows as empty text.
    /// </summary>
    internal sealed class TitleTextView : BaseReactiveTextView<ITitle>
    {
        protected override string GetText(ITitle model)
        {
            return model.Title;
        }
    }
}
