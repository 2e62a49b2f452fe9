/*
 * Writes a string from each model emitted by ListenClosestModel<T> through the base's SetText,
 * with subclasses choosing the string in GetText. A null model and null text both write an empty
 * string, and _disableIfEmpty can also hide the GameObject. Subscription timing follows
 * _listenOnEnable, and the SerialDisposable is bound to the GameObject.
 */
using TextTools;
using Tools;
using UniRx;
using UnityEngine;

/// <summary>
/// Make the parent object listen to a certain type of model and fill in the
/// blank with the data.
/// </summary>
namespace MVVM.Views
{
    public abstract class BaseReactiveTextView<T> : BasicText
    {
        [SerializeField] private bool _listenOnEnable;
        /// <summary>
        /// With _listenOnEnable set, hiding the object would run OnDisable and dispose the
        /// subscription, so it would never reappear.
        /// </summary>
        [SerializeField, Tooltip("Do not use if we listen on Enable")]
        private bool _disableIfEmpty;

        private readonly SerialDisposable _disposable = new();

        protected abstract string GetText(T model);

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
                        SetText("");
                        return;
                    }

                    var text = GetText(model);
                    SetText(text ?? "");
                    // Example: GetText returns "" and the object is deactivated; it returns "12"
                    // and the object is activated.
                    if (_disableIfEmpty) gameObject.SetActive(text.IsNullOrEmpty() == false);
                });
        }
    }
}
