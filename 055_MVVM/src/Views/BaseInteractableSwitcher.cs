/*
 * Base for views that enable or disable a required Selectable from a model of type T. Each value
 * from ListenClosestModel is passed to ShouldBeInteractable, except null, which always makes the
 * Selectable non-interactable.
 */
using Tools;
using UnityEngine;
using UniRx;
using UITools;
using UnityEngine.UI;

namespace MVVM.Views
{
  [RequireComponent(typeof(Selectable))]
  public abstract class BaseInteractableSwitcher<T> : MonoBehaviour
  {
    Selectable _selectable;
    
    void Start()
    {
      // Fetched in Start, just before subscribing, so the callback never runs with an unset field.
      _selectable = GetComponent<Selectable>();

      this.ListenClosestModel<T>()
        .Subscribe(model =>
        {
          if (model == null)
            SetInteractable(false);
          else
            SetInteractable(ShouldBeInteractable(model));
        })
        .AddTo(this);
    }

    void SetInteractable(bool interactable)
    {
      _selectable.interactable = interactable;
    }

    /// <summary>
    /// Called only with a non-null model.
    /// </summary>
    protected abstract bool ShouldBeInteractable(T model);
  }
}
