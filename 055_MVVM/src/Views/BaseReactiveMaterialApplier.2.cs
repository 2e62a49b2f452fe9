/*
 * Assigns a material to this object's Graphic from each model emitted by ListenClosestModel<T>;
 * subclasses choose it in GetMaterial. A null model assigns a null material. _listenOnEnable
 * chooses between subscribing once in Start and on each OnEnable, and the SerialDisposable, bound
 * to the GameObject, holds the single live subscription.
 */
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace MVVM.Views
{
    [RequireComponent(typeof(Graphic))]
    public abstract class BaseReactiveMaterialApplier<T> : MonoBehaviour
    {
        [SerializeField] bool _listenOnEnable = false;

        private readonly SerialDisposable _disposable = new SerialDisposable();
        private Graphic _graphic;

        protected abstract Material GetMaterial(T model);

        #region Unity

        private void Awake()
        {
            _graphic = GetComponent<Graphic>();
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
                        // A Unity UI Graphic with a null material falls back to its default
                        // material.
                        SetMaterial(null);
                        return;
                    }

                    SetMaterial(GetMaterial(model));
                });
        }

        private void SetMaterial(Material material)
        {
            _graphic.material = material;
        }
    }
}
