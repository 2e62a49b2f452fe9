using MVVM.Interfaces;
using UnityEngine;

namespace MVVM.Views
{
    /// <summary>
    /// A null model gives white.
    /// </summary>
    internal sealed class TextColorView : BaseReactiveColorApplierView<ITextColor>
    {
        protected override Color GetColor(ITextColor model)
        {
            return model.TextColor;
        }
    }
}
