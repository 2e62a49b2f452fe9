/*
 * Feeds the model's ImageOpacity to BaseReactiveAlphaApplier as the CanvasGroup alpha.
 */
using MVVM.Interfaces;

namespace MVVM.Views
{
    internal sealed class ImageOpacityView : BaseReactiveAlphaApplier<IImageOpacity>
    {
        protected override float GetAlpha(IImageOpacity model)
        {
            return model.ImageOpacity;
        }
    }
}
