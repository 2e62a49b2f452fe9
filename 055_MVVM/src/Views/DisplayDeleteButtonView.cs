/*
 * Keeps the object active only while a non-null model's DisplayDeleteButton is true.
 */
using MVVM.Interfaces;
using UnityEngine;

namespace MVVM.Views
{
  sealed class DisplayDeleteButtonView : BaseReactiveDisplayerView<IDisplayDeleteButton>
  {
    protected override bool ShouldDisplay(IDisplayDeleteButton model)
    {
      return model.DisplayDeleteButton;
    }
  }
}
