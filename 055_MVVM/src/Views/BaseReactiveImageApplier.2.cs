/*
 * Fills an image's sprite from each model emitted by ListenClosestModel<T>, with subclasses
 * extracting the sprite in GetSprite. A null model or a null sprite passes false to the base's
 * SetEnable, and _disableIfEmpty can also deactivate the whole GameObject. Subscription timing
 * follows _listenOnEnable, as in the other reactive views.
 */
using Tools;
using UITools;
using UniRx;
using UnityEngine;

namespace MVVM.Views
{
    public abstract class BaseReactiveImageApplier<T> : BasicImage
    {
        [SerializeField] private bool _listenOnEnable;
        /// <summary>
        /// With _listenOnEnable set, SetActive(false) would run OnDisable and dispose the
        /// subscription, so no later model could show the object again.
        /// </summary>
        [SerializeField, Tooltip("Do not use if we listen on Enable")]
        private bool _disableIfEmpty;

        private readonly SerialDisposable _disposable = new();

        protected abstract Sprite GetSprite(T model);

        #region Unity

        protected override void Awake()
        {
            base.Awake();
            _disposable.AddTo(gameObject);
        }

        private void Start()
        {
            if (_listenOnEnable) return;
            ListenToModelChanges();
        }

        private void OnEnable()
        {
            if (!_listenOnEnable) return;
            ListenToModelChanges();
        }

        private void OnDisable()
        {
            if (!_listenOnEnable) return;
            _disposable.Disposable?.Dispose();
        }

        #endregion

        private void ListenToModelChanges()
        {
            _disposable.Disposable = this.ListenClosestModel<T>()
                .Subscribe(model =>
                {
                    if (model == null)
                    {
                        if (_disableIfEmpty) gameObject.SetActive(false);
                        SetEnable(false);
                        return;
                    }

                    var sprite = GetSprite(model);

                    // Example: a model whose sprite is null gives SetEnable(false) and, with
                    // _disableIfEmpty set, an inactive GameObject.
                    SetEnable(sprite != null);
                    SetSprite(sprite);
                    if (_disableIfEmpty) gameObject.SetActive(sprite != null);
                });
        }
    }
}
