/*
 * Base for views that set a required CanvasGroup's alpha from a model of type T. The subscription
 * starts in Start, or in OnEnable when _listenOnEnable is set, and is held in a SerialDisposable
 * so re-subscribing drops the previous one. With _listenOnEnable set, OnDisable stops listening
 * until the next enable; otherwise listening goes on while the object is disabled. A null model
 * resets the alpha to 1.
 */
using UnityEngine;
using Tools;
using UniRx;

namespace MVVM.Views
{
  [RequireComponent(typeof(CanvasGroup))]
  public abstract class BaseReactiveAlphaApplier<T> : MonoBehaviour
  {
    /// <summary>
    /// When true, the subscription lives only between OnEnable and OnDisable; when false, it starts
    /// once in Start.
    /// </summary>
    [SerializeField] bool _listenOnEnable;

    /// <summary>
    /// Assigning a new Disposable disposes the one it replaces, so repeated enables never stack
    /// subscriptions.
    /// </summary>
    readonly SerialDisposable _disposable = new SerialDisposable();

    CanvasGroup _canvasGroup;

    void Awake()
    {
      // Set in Awake, which Unity runs before OnEnable, so the field is ready even when listening
      // begins in OnEnable.
      _canvasGroup = GetComponent<CanvasGroup>();
    }

    void Start()
    {
      if (_listenOnEnable)
        return;

      ListenToModelChanges();
    }

    void OnEnable()
    {
      if (!_listenOnEnable)
        return;

      ListenToModelChanges();
    }

    void OnDisable()
    {
      if (!_listenOnEnable)
        return;

      // Disposes only the current subscription, so the next OnEnable can assign a new one.
      _disposable.Disposable?.Dispose();
    }

    void OnDestroy()
    {
      // Disposes the container itself; this class has no AddTo, so OnDestroy is where listening
      // ends.
      _disposable.Dispose();
    }

    void ListenToModelChanges()
    {
      _disposable.Disposable = this.ListenClosestModel<T>()
        .Subscribe(model =>
        {
          if (model == null)
            SetAlpha(1);
          else
            SetAlpha(GetAlpha(model));
        });
    }

    void SetAlpha(float alpha)
    {
      _canvasGroup.alpha = alpha;
    }

    /// <summary>
    /// Called only with a non-null model; its return value is written to CanvasGroup.alpha as it
    /// is.
    /// </summary>
    protected abstract float GetAlpha(T model);
  }
}
