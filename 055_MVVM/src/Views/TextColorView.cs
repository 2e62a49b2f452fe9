/*
 * Colors the required Graphic with the model's TextColor; a null model gives white.
 */
using MVVM.Interfaces;
using UnityEngine;

namespace MVVM.Views
{
  sealed class TextColorView : BaseReactiveColorApplierView<ITextColor>
  {
    protected override Color GetColor(ITextColor model)
    {
      return model.TextColor;
    }
  }
}
