/*
 * Gives BaseReactiveImageApplier the model's Image sprite; a null sprite disables the image.
 */
using Tools.Interfaces;
using UnityEngine;

namespace MVVM.Views
{
    public sealed class ImageView : BaseReactiveImageApplier<IImage>
    {
        protected override Sprite GetSprite(IImage model)
        {
            return model.Image;
        }
    }
}
