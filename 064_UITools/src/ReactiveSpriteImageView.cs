/*
 * Shows the sprite held by the nearest ReactiveSpriteDataContainer among its parents and turns the
 * image off while that sprite is null, for as long as the object lives.
 */
namespace UITools
{
    using Tools;
    using UniRx;
    using UnityEngine;

    [System.Obsolete]
    public class ReactiveSpriteImageView : BasicImage
    {
        private void Start()
        {
            var reactiveSpriteData = GetComponentInParent<ReactiveSpriteDataContainer>();
            reactiveSpriteData.Property.Subscribe(sprite =>
            {
                SetEnable(sprite != null);
                SetSprite(sprite);
            }).AddTo(gameObject);
        }
    }
}
