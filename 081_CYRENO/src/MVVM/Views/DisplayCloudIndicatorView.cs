/*
 * Gives the base reactive displayer the model's DisplayCloudIndicator flag as its display
 * decision.
 */
using SaveSystem;

namespace MVVM.Views
{
    public class DisplayCloudIndicatorView : BaseReactiveDisplayerView<IDisplayCloudIndicator>
    {
        protected override bool ShouldDisplay(IDisplayCloudIndicator model)
        {
            return model.DisplayCloudIndicator;
        }
    }

}
