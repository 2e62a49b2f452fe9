/*
 * Keeps the object active only while a non-null model's DisplayIndicator is true.
 */
using MVVM.Interfaces;
using UnityEngine;

namespace MVVM.Views
{
  sealed class DisplayIndicatorView : BaseReactiveDisplayerView<IDisplayIndicator>
  {
    protected override bool ShouldDisplay(IDisplayIndicator model)
    {
      return model.DisplayIndicator;
    }
  }
}
