using Tools.Interfaces;

/// <summary>
/// Make the parent object listen to a IDescription model and fill in the blank
/// with the model's element.
/// </summary>
namespace MVVM.Views
{
    /// <summary>
    /// A null description shows as empty text.
    /// </summary>
    internal sealed class DescriptionTextView : BaseReactiveTextView<IDescription>
    {
        protected override string GetText(IDescription model)
        {
            return model.Description;
        }
    }
}
