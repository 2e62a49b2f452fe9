/*
 * Tints this image with the colour of the selected row's skin part. It starts invisible, then
 * follows the latest non-null part's colour changes.
 */
using Tools;
using UITools;
using UniRx;
using UnityEngine;

namespace Tools2D.Skin.Views
{
    public class SkinElementColorImageView : BasicImage
    {
        private static readonly Color DefaultColor = ColorUtils.Invisible;

        private void Start()
        {
            // Null parts are filtered out, so the last colour stays; Switch drops the old part's
            // colour stream when the part changes.
            GetComponentInParent<SkinSelectionElementDataContainer>().SkinPart
                .Where(s => s != null).Select(s => s.ColorChanged().StartWith(s.Color)).Switch().StartWith(DefaultColor)
                .Subscribe(OnSkinChanged).AddTo(gameObject);
        }

        private void OnSkinChanged(Color color)
        {
            SetColor(color);
        }
    }
}
