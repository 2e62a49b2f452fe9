/*
 * Hands the model's BackgroundMaterial to BaseReactiveMaterialApplier, which assigns it to this
 * object's Graphic.
 */
using MVVM.Interfaces;
using UnityEngine;

namespace MVVM.Views
{
    internal sealed class BackgroundMaterialView : BaseReactiveMaterialApplier<IBackgroundMaterial>
    {
        protected override Material GetMaterial(IBackgroundMaterial model)
        {
            return model.BackgroundMaterial;
        }
    }
}
