/*
 * While enabled, opens its screen with replace each time the application focus/pause observable
 * emits true.
 */
using UniRx;
using Tools;
using UnityEngine;

namespace UIFlow
{
    internal sealed class ScreenOpenerOnUnfocus : MonoBehaviour,IScreenOpener
    {
#pragma warning disable 0649
        [SerializeField]
        private UIScreen _screen;
#pragma warning restore 0649

        /// <summary>
        /// Holds the current subscription; it is replaced on each enable, disposed on disable and
        /// disposed with the game object.
        /// </summary>
        private readonly SerialDisposable _disposable = new SerialDisposable();

        private void Awake()
        {
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            // ThrottleFrame(1) waits for a frame with no new event, then passes on only the latest
            // value.
            _disposable.Disposable = ApplicationFocusEventsHandler.Instance.OnApplicationLooseFocusOrPauseObservable
                                                                  .ThrottleFrame(1)
                                                                  .Subscribe(OnApplicationFocusChanged);
        }

        private void OnDisable() => _disposable.Disposable?.Dispose();

        /// <summary>
        /// Only a true value opens the screen; false is ignored.
        /// </summary>
        private void OnApplicationFocusChanged(bool pause)
        {
            if (pause)
            {
                OpenScreen();
            }
        }

        public void OpenScreen()
        {
            _screen.OpenWithReplace();
        }
    }
}
