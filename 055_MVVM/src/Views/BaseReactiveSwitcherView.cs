/*
 * Base for views that toggle two serialized objects in opposition from a boolean computed from a
 * model of type T. Exactly one of the two is active after each update, and a null model counts as
 * false.
 */
using Tools;
using UnityEngine;
using UniRx;

namespace MVVM.Views
{
  public abstract class BaseReactiveSwitcherView<T> : MonoBehaviour
  {
    /// <summary>
    /// Both objects must be assigned in the inspector, because Display touches each one on every
    /// update.
    /// </summary>
    [SerializeField] GameObject _displayAtTrueObject;
    [SerializeField] GameObject _displayAtFalseObject;
    
    void Start()
    {
      this.ListenClosestModel<T>()
        .Subscribe(model =>
        {
          if (model == null)
            Display(false);
          else
            Display(ShouldDisplay(model));
        })
        .AddTo(this);
    }

    void Display(bool show)
    {
      // For example, ShouldDisplay returning true activates _displayAtTrueObject and deactivates
      // _displayAtFalseObject.
      _displayAtTrueObject.SetActive(show);
      _displayAtFalseObject.SetActive(!show);
    }

    /// <summary>
    /// Called only with a non-null model.
    /// </summary>
    protected abstract bool ShouldDisplay(T model);
  }
}
