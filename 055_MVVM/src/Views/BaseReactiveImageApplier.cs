/*
 * Base for image views that take a Sprite from a model of type T. Each model value either hides
 * the image, through SetEnable(false) and optionally by deactivating the object, or passes sprite
 * != null to SetEnable and then sets the sprite. Listening starts in Start or, with
 * _listenOnEnable, in OnEnable, and a SerialDisposable keeps only one subscription alive until the
 * game object is destroyed.
 */
using Tools;
using UITools;
using UnityEngine;
using UniRx;

namespace MVVM.Views
{
  public abstract class BaseReactiveImageApplier<T> : BasicImage
  {
    [SerializeField] bool _listenOnEnable;
    /// <summary>
    /// Incompatible with _listenOnEnable because deactivating the object calls OnDisable, which
    /// then disposes the subscription, so no later model could reactivate it.
    /// </summary>
    [SerializeField, Tooltip("Do not use if we listen on Enable")] bool _disableIfEmpty;

    readonly SerialDisposable _disposable = new SerialDisposable();

    protected override void Awake()
    {
      // The base Awake must run first, because the BasicImage setup is still needed here.
      base.Awake();
      _disposable.AddTo(gameObject);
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

      _disposable.Disposable?.Dispose();
    }

    void ListenToModelChanges()
    {
      _disposable.Disposable = this.ListenClosestModel<T>()
        .Subscribe(model =>
        {
          if (model == null)
          {
            if (_disableIfEmpty)
              gameObject.SetActive(false);

            // The null branch returns without calling SetSprite, so the previously assigned sprite
            // stays on the image while it is disabled.
            SetEnable(false);

            return;
          }

          Sprite sprite = GetSprite(model);
          
          // For example, a model whose sprite is null calls SetEnable(false) and then
          // SetSprite(null).
          SetEnable(sprite != null);
          SetSprite(sprite);

          if (_disableIfEmpty)
            gameObject.SetActive(sprite != null);
        });
    }

    /// <summary>
    /// Called only with a non-null model; returning null counts as empty.
    /// </summary>
    protected abstract Sprite GetSprite(T model);
  }
}
