using Tools.Interfaces;

/// <summary>
/// Make the parent object listen to a IHint model and fill in the blank
/// with the model's element.
/// </summary>
namespace MVVM.Views
{
    /// <summary>
    /// A null hint shows as empty text.
    /// </summary>
    internal sealed class HintTextView : BaseReactiveTextView<IHint>
    {
        protected override string GetText(IHint model)
        {
            return model.Hint;
        }
    }
}
