using Tools.Interfaces;

/// <summary>
/// Make the parent object listen to a IText model and fill in the blank
/// with the model's element.
/// </summary>
namespace MVVM.Views
{
    /// <summary>
    /// A null text shows as empty.
    /// </summary>
    internal sealed class TextView : BaseReactiveTextView<IText>
    {
        protected override string GetText(IText model)
        {
            return model.Text;
        }
    }
}
