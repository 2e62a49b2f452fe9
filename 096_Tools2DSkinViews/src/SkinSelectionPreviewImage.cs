/*
 * Shows the preview sprite of the skin part held by a parent container, and hides the image when
 * there is no skin or no sprite.
 */
namespace Tools2D.Skin.Views
{
    using Tools;
    using UnityEngine;
    using UITools;
    using UniRx;

    public class SkinSelectionPreviewImage : BasicImage
    {
        private SkinSelectionElementDataContainer _data;

        protected override void Awake()
        {
            base.Awake();
            _data = GetComponentInParent<SkinSelectionElementDataContainer>();
        }

        private void Start()
        {
            // Switch follows only the latest non-null skin part. StartWith emits that part's
            // current skin at once, and each later SkinChanged value refreshes the image.
            _data.SkinPart.Where(s => s != null).Select(
                s => s.SkinChanged().StartWith(s.GetSkin())).Switch()
                .Subscribe(RefreshSkin).AddTo(gameObject);
        }

        private void RefreshSkin(SkinElementData skin)
        {
            if (skin == null)
            {
                SetEnable(false);
                return;
            }
            var sprite = skin.GetPreviewSprite();
            SetEnable(sprite != null);
            SetSprite(skin.GetPreviewSprite());
        }
    }
}
