using Tools.Interfaces;
using UniRx;
using UnityEngine;

namespace Tools
{
    /// <summary>
    /// Component allowing to close an openable after 1 frame :
    /// Disable it on awake and attach it
    /// </summary>
    // ReSharper disable once InconsistentNaming
    internal sealed class OpenableCloserOnDisable : MonoBehaviour
    {
        private void OnDisable()
        {
            // Waits one frame after disabling, then hides the nearest IOpenable in the parents.
            // AddTo cancels the wait if this object is destroyed first.
            Observable.TimerFrame(1)
                .Subscribe(_ =>
                {
                    GetComponentInParent<IOpenable>().Show(false);
                })
                .AddTo(gameObject);
        }
    }
}
