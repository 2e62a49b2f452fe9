using Tools;
using UniRx;
using UnityEngine;

/// <summary>
/// Disables the object if the closest model is null.
/// </summary>
namespace MVVM.Views
{
    /// <summary>
    /// Uses the untyped closest model, so any model type shows the object.
    /// </summary>
    internal sealed class DisplayView : MonoBehaviour
    {
        private void Start()
        {
            // Subscribed in Start, so the first value is applied only after the object has been
            // active once.
            this.ListenClosestModel()
                .Subscribe(RefreshView)
                .AddTo(gameObject);
        }

        private void RefreshView(object model)
        {
            // Deactivating here does not end the subscription, so the object reappears once a
            // model is set.
            gameObject.SetActive(model != null);
        }
    }
}
