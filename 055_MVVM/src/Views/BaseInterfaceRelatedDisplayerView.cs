/*
 * Shows the game object only while the model stream holds a non-null T, whatever its property
 * values are.
 */
using Tools;
using UnityEngine;
using UniRx;

namespace MVVM.Views
{
  public class BaseInterfaceRelatedDisplayerView<T> : MonoBehaviour
  {
    void Start()
    {
      // Unity runs Start only on an active object, so an object that begins inactive never
      // subscribes and stays hidden.
      this.ListenClosestModel<T>()
        .Subscribe(model => Display(model != null))
        .AddTo(this);
    }

    void Display(bool show)
    {
      gameObject.SetActive(show);
    }
  }
}
