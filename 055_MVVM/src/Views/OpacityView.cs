/*
 * Sets the CanvasGroup alpha from the model's Opacity; a null model gives 1.
 */
using Tools.Interfaces;


namespace MVVM.Views
{
  sealed class OpacityView : BaseReactiveAlphaApplier<IOpacity>
  {
    protected override float GetAlpha(IOpacity model)
    {
      return model.Opacity;
    }
  }
}
