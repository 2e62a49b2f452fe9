/*
 * Drives a CanvasGroup's alpha from each model emitted by ListenClosestModel<T>, with subclasses
 * mapping a model to an alpha in GetAlpha. A null model resets alpha to 1, fully opaque. The
 * single live subscription is held in a SerialDisposable and is created either once in Start or on
 * every OnEnable, depending on _listenOnEnable.
 */
using Tools;
using UniRx;
using UnityEngine;

/// <summary>
/// A class to change the alpha of a canvas group based on the model that is attached to the object.
/// </summary>
namespace MVVM.Views
{
    [RequireComponent(typeof(CanvasGroup))]
    public abstract class BaseReactiveAlphaApplier<T> : MonoBehaviour
    {
        /// <summary>
        /// When true, subscribe in OnEnable and drop the subscription in OnDisable so a disabled
        /// object stops reacting; when false, subscribe once in Start.
        /// </summary>
        [SerializeField] private bool _listenOnEnable;

        private readonly SerialDisposable _disposable = new();
        private CanvasGroup _canvasGroup;

        protected abstract float GetAlpha(T model);

        #region Unity

        private void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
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
            // Only the inner subscription is disposed, leaving the SerialDisposable able to take a
            // new one on the next OnEnable.
            _disposable.Disposable?.Dispose();
        }

        private void OnDestroy()
        {
            _disposable.Dispose();
        }

        #endregion

        private void ListenToModelChanges()
        {
            _disposable.Disposable = this.ListenClosestModel<T>()
                .Subscribe(model =>
                {
                    if (model == null)
                    {
                        SetAlpha(1);
                        return;
                    }

                    SetAlpha(GetAlpha(model));
                });
        }

        private void SetAlpha(float alpha)
        {
            _canvasGroup.alpha = alpha;
        }
    }
}
