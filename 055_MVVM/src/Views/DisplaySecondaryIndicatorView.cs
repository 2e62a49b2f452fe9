/*
 * Keeps the object active only while a non-null model's DisplaySecondaryIndicator is true.
 */
using MVVM.Interfaces;
using UnityEngine;

namespace MVVM.Views
{
  sealed class DisplaySecondaryIndicatorView : BaseReactiveDisplayerView<IDisplaySecondaryIndicator>
  {
    protected override bool ShouldDisplay(IDisplaySecondaryIndicator model)
    {
      return model.DisplaySecondaryIndicator;
    }
  }
}
