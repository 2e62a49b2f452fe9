/*
 * Colors the required Graphic with the model's BackgroundColor; a null model falls back to white.
 */
using MVVM.Interfaces;
using UnityEngine;

namespace MVVM.Views
{
  sealed class BackgroundColorView : BaseReactiveColorApplierView<IBackgroundColor>
  {
    protected override Color GetColor(IBackgroundColor model)
    {
      return model.BackgroundColor;
    }
  }
}
