/*
 * Shows the game object while any model, of any type, is present, and hides it when the value is
 * null.
 */
using UnityEngine;
using UniRx;
using Tools;

namespace MVVM.Views
{
  sealed class DisplayView : MonoBehaviour
  {
    void Start()
    {
      // The subscription is tied to the game object rather than to its enabled state, so hiding it
      // in RefreshView does not stop updates.
      this.ListenClosestModel()
        .Subscribe(RefreshView)
        .AddTo(gameObject);
    }

    void RefreshView(object model)
    {
      gameObject.SetActive(model != null);
    }
  }
}
