/*
 * Colors the required Graphic with the model's UnderlineColor; a null model falls back to white.
 */
using MVVM.Interfaces;
using UnityEngine;

namespace MVVM.Views
{
  sealed class UnderlineColorView : BaseReactiveColorApplierView<IUnderlineColor>
  {
    protected override Color GetColor(IUnderlineColor model)
    {
      return model.UnderlineColor;
    }
  }
}
