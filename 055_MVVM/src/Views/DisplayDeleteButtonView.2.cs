/*
 * Passes the model's DisplayDeleteButton flag to BaseReactiveDisplayerView as the ShouldDisplay
 * result.
 */
using MVVM.Interfaces;

namespace MVVM.Views
{
    internal sealed class DisplayDeleteButtonView : BaseReactiveDisplayerView<IDisplayDeleteButton>
    {
        protected override bool ShouldDisplay(IDisplayDeleteButton model)
        {
            return model.DisplayDeleteButton;
        }
    }
}
