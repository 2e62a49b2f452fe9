/*
 * Sets the CanvasGroup alpha from the model's ImageOpacity; a null model gives 1.
 */
using MVVM.Interfaces;


namespace MVVM.Views
{
  sealed class ImageOpacityView : BaseReactiveAlphaApplier<IImageOpacity>
  {
    protected override float GetAlpha(IImageOpacity model)
    {
      return model.ImageOpacity;
    }
  }
}
