using MVVM.Interfaces;

/// <summary>
/// Disable or enable its gameObject based on a IDisplayBackground model.
/// </summary>
namespace MVVM.Views
{
    /// <summary>
    /// The base displayer decides visibility. This only supplies the flag.
    /// </summary>
    internal sealed class DisplayBackgroundView : BaseReactiveDisplayerView<IDisplayBackground>
    {
        protected override bool ShouldDisplay(IDisplayBackground model)
        {
            return model.DisplayBackground;
        }
    }
}
