/*
 * Base for views that set a required Graphic's material from a model of type T. Listening starts
 * in Start or, with _listenOnEnable, in OnEnable, and goes through a SerialDisposable that
 * replaces any earlier subscription and is disposed with the game object. With _listenOnEnable
 * set, OnDisable halts listening until the next enable. A null model writes null to the material.
 */
using UnityEngine;
using UnityEngine.UI;
using Tools;
using UniRx;

namespace MVVM.Views
{
  [RequireComponent(typeof(Graphic))]
  public abstract class BaseReactiveMaterialApplier<T> : MonoBehaviour
  {
    [SerializeField] bool _listenOnEnable;
    
    readonly SerialDisposable _disposable = new SerialDisposable();

    Graphic _graphic;

    void Awake()
    {
      _graphic = GetComponent<Graphic>();
      // Ties the container to the game object's lifetime, so the current subscription ends when
      // the object is destroyed.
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

      // Ends only the active subscription; the next OnEnable assigns a fresh one to the same
      // container.
      _disposable.Disposable?.Dispose();
    }

    void ListenToModelChanges()
    {
      _disposable.Disposable = this.ListenClosestModel<T>()
        .Subscribe(model =>
        {
          if (model == null)
            SetMaterial(null);
          else
            SetMaterial(GetMaterial(model));
        });
    }

    void SetMaterial(Material material)
    {
      _graphic.material = material;
    }

    /// <summary>
    /// Called only with a non-null model.
    /// </summary>
    protected abstract Material GetMaterial(T model);
  }
}
