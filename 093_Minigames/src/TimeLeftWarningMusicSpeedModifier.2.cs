/*
 * Raises the music pitch while the game is running and the remaining time is within the warning
 * window, and restores it otherwise.
 */
using AudioTools;
using Tools;
using UniRx;
using UnityEngine;

namespace Minigames
{
    public class TimeLeftWarningMusicSpeedModifier : MonoBehaviour
    {
        private const float Pitch = 1.2f;
        [SerializeField] private GameTimeLimitData _timeLimit;
        [SerializeField] private GameClock _clock;
        [SerializeField] private MinigameEvents _events;

        private void Start()
        {
            // Either a state change or a new elapsed second re-evaluates the pitch, so pausing
            // restores it at once.
            _events.GameStateProperty
                .CombineLatest(_clock.ElapsedTimeSecondsRoundedProperty
                    .Select(IsUnderTimeLimitd).ToReactiveProperty(), (state, underLimit) => (state, underLimit))
                .Subscribe(t => OnDataChanged(t.state, t.underLimit))
                .AddTo(gameObject);
        }

        private bool IsUnderTimeLimitd(long elapsedTimeSec)
        {
            // With a 60 s limit and a 10 s warning, an elapsed 50 gives 10 ≤ 10, which is true; an
            // elapsed 49 gives 11, which is false.
            return _timeLimit.TimeLimitSeconds - elapsedTimeSec <= _timeLimit.LimitRemainingTimeWarningSeconds;
        }

        private void OnDataChanged(GameState state, bool underLimit)
        {
            if (state == GameState.Started && underLimit)
            {
                GameMusicPlayer.Instance.SetPitch(Pitch);
            }
            else
            {
                GameMusicPlayer.Instance.RestorePitch();
            }
        }
    }
}
