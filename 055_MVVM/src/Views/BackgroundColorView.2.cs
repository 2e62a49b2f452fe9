using MVVM.Interfaces;
using UnityEngine;

/// <summary>
/// Change the image background color based on a IBackgroundColor model.
/// </summary>
namespace MVVM.Views
{
    /// <summary>
    /// A null model gives white through the base class.
    /// </summary>
    internal sealed class BackgroundColorView : BaseReactiveColorApplierView<IBackgroundColor>
    {
        protected override Color GetColor(IBackgroundColor model)
        {
            return model.BackgroundColor;
        }
    }
}
