/*
 * Keeps the object active only while a non-null model's DisplayBackground is true.
 */
using MVVM.Interfaces;
using UnityEngine;

namespace MVVM.Views
{
  sealed class DisplayBackgroundView : BaseReactiveDisplayerView<IDisplayBackground>
  {
    protected override bool ShouldDisplay(IDisplayBackground model)
    {
      return model.DisplayBackground;
    }
  }
}
