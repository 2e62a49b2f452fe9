/*
 * Shows a digit sprite on this object's Image for the int held by the nearest
 * ReactiveIntDataContainer on this object or an ancestor. The subscription is made on enable and
 * released on disable, and it is also disposed with the GameObject.
 */
using JetBrains.Annotations;
using Tools;
using UITools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace TimeTools.Views
{
    [RequireComponent(typeof(Image))]
    internal sealed class DigitSpriteImageView : BasicImage
    {
        [SerializeField, UsedImplicitly]
        private DigitsSpriteData _digitSpriteData;
        private readonly SerialDisposable _disposable = new SerialDisposable();

        protected override void Awake()
        {
            base.Awake();
            _disposable.AddTo(gameObject);
        }

        /// <summary>
        /// The container is looked up again on each enable, so re-parenting while disabled picks up
        /// a new source.
        /// </summary>
        private void OnEnable() =>
            _disposable.Disposable = GetComponentInParent<ReactiveIntDataContainer>()
                .Property
                .Subscribe(OnIntChanged);

        private void OnDisable() =>
            _disposable.Disposable?.Dispose();

        private void OnIntChanged(int number)
        {
            Sprite sprite = _digitSpriteData.GetSprite(number);
            SetSprite(sprite);
        }
    }
}
