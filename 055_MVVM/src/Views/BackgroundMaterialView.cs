/*
 * Sets the model's BackgroundMaterial on the required Graphic, clearing the material to null when
 * there is no model.
 */
using MVVM.Interfaces;
using UnityEngine;

namespace MVVM.Views
{
  sealed class BackgroundMaterialView : BaseReactiveMaterialApplier<IBackgroundMaterial>
  {
    protected override Material GetMaterial(IBackgroundMaterial model)
    {
      return model.BackgroundMaterial;
    }
  }
}
