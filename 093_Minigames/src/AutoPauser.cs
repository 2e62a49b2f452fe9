/*
 * Pauses the running minigame whenever the application loses focus or is paused, by listening to
 * the shared focus handler and calling PauseGame on the minigame events.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace Minigames
{
    public class AutoPauser : MonoBehaviour
    {
        [SerializeField] private MinigameEvents _events;

        private void Start()
        {
            // Throttled by one frame, so a burst of focus changes within a frame delivers only the
            // last value.
            ApplicationFocusEventsHandler.Instance.OnApplicationLooseFocusOrPauseObservable
                .ThrottleFrame(1)
                .Subscribe(OnApplicationFocusChanged)
                .AddTo(gameObject);
        }

        private void OnApplicationFocusChanged(bool pause)
        {
            // Regaining focus (false) does not resume the game here.
            if (!pause)
            {
                return;
            }

            _events.PauseGame();
        }
    }
}
