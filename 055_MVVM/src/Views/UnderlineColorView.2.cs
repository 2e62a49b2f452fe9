using MVVM.Interfaces;
using UnityEngine;

/// <summary>
/// Change the graphic color based on a IUnderlineColor model.
/// </summary>
namespace MVVM.Views
{
    /// <summary>
    /// A null model gives white through the base class.
    /// </summary>
    internal sealed class UnderlineColorView : BaseReactiveColorApplierView<IUnderlineColor>
    {
        protected override Color GetColor(IUnderlineColor model)
        {
            return model.UnderlineColor;
        }
    }
}
