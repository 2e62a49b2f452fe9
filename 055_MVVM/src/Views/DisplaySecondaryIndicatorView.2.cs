/*
 * Passes the model's DisplaySecondaryIndicator flag to BaseReactiveDisplayerView as the
 * ShouldDisplay result.
 */
using MVVM.Interfaces;

namespace MVVM.Views
{
    internal sealed class DisplaySecondaryIndicatorView : BaseReactiveDisplayerView<IDisplaySecondaryIndicator>
    {
        protected override bool ShouldDisplay(IDisplaySecondaryIndicator model)
        {
            return model.DisplaySecondaryIndicator;
        }
    }
}
