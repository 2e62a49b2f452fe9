/*
 * Base for views that turn their own game object on or off from a model of type T. A null model
 * hides the object; otherwise ShouldDisplay decides.
 */
using Tools;
using UnityEngine;
using UniRx;

namespace MVVM.Views
{
  public abstract class BaseReactiveDisplayerView<T> : MonoBehaviour
  {
    void Start()
    {
      // Because this is set up in Start and lives until destroy, it keeps listening after hiding
      // itself, so a later model can show the object again.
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
      gameObject.SetActive(show);
    }

    /// <summary>
    /// Called only with a non-null model.
    /// </summary>
    protected abstract bool ShouldDisplay(T model);
  }
}
