using Tools;
using UniRx;
using UnityEngine;

namespace Minigames
{
    public class TimeLimitGameOverTrigger : MonoBehaviour
    {
        [SerializeField] private GameTimeLimitData _timeLimit;
        [SerializeField] private GameClock _clock;
        [SerializeField] private MinigameEvents _events;

        private void Start()
        {
            _clock.ElapsedTimeMsProperty
                .Subscribe(OnClockChanged)
                .AddTo(gameObject);
        }

        /// <summary>
        /// Strictly greater: at exactly 60000 ms for a 60 s limit, no game over yet.
        /// </summary>
        private void OnClockChanged(double elapsedTimeMs)
        {
            if (elapsedTimeMs > _timeLimit.TimeLimitMiliSeconds)
            {
                // Fires on every clock change past the limit, not just once.
                _events.GameOver();
            }
        }
    }
}
