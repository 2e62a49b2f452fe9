/*
 * Sets a Graphic's color from each model emitted by ListenClosestModel<T>, with subclasses mapping
 * a model to a Color in GetColor. A null model paints the graphic white. Subscription timing
 * follows _listenOnEnable: once in Start, or on each OnEnable with disposal in OnDisable.
 */
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A class to change the color of an image based on the model that is attached to the object.
/// </summary>
namespace MVVM.Views
{
    [RequireComponent(typeof(Graphic))]
    public abstract class BaseReactiveColorApplierView<T> : MonoBehaviour
    {
        [SerializeField] private bool _listenOnEnable;

        private readonly SerialDisposable _disposable = new();
        private Graphic _graphic;

        protected abstract Color GetColor(T model);

        #region Unity

        private void Awake()
        {
            _graphic = GetComponent<Graphic>();
            // Binds the SerialDisposable to the GameObject, so the live subscription is disposed
            // when the object is destroyed.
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

        /// <summary>
        /// Assigning to the SerialDisposable disposes any earlier subscription, so repeated enables
        /// never stack listeners.
        /// </summary>
        private void ListenToModelChanges()
        {
            _disposable.Disposable = this.ListenClosestModel<T>()
                .Subscribe(model =>
                {
                    if (model == null)
                    {
                        SetColor(Color.white);
                        return;
                    }

                    SetColor(GetColor(model));
                });
        }

        private void SetColor(Color color)
        {
            _graphic.color = color;
        }
    }
}
