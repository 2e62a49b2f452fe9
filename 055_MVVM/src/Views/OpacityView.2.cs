/*
 * Feeds the model's Opacity into BaseReactiveAlphaApplier as the CanvasGroup alpha.
 */
using Tools.Interfaces;

namespace MVVM.Views
{
    internal sealed class OpacityView : BaseReactiveAlphaApplier<IOpacity>
    {
        protected override float GetAlpha(IOpacity model)
        {
            return model.Opacity;
        }
    }
}
