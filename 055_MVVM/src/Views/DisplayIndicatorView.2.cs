using MVVM.Interfaces;

/// <summary>
/// Disable or enable its gameObject based on a IDisplayIndicator model.
/// </summary>
namespace MVVM.Views
{
    /// <summary>
    /// The base displayer decides visibility. This only supplies the flag.
    /// </summary>
    internal sealed class DisplayIndicatorView : BaseReactiveDisplayerView<IDisplayIndicator>
    {
        protected override bool ShouldDisplay(IDisplayIndicator model)
        {
            return model.DisplayIndicator;
        }
    }
}
