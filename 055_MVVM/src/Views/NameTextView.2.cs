using Tools.Interfaces;

/// <summary>
/// Make the parent object listen to a IName model and fill in the blank
/// with the model's element.
/// </summary>
namespace MVVM.Views
{
    /// <summary>
    /// A null name shows as empty text.
    /// </summary>
    internal sealed class NameTextView : BaseReactiveTextView<IName>
    {
        protected override string GetText(IName model)
        {
            return model.Name;
        }
    }
}
