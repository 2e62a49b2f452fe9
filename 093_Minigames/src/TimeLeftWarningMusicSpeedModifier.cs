/*
 * Raises the music pitch while the game is running inside its final warning window, and restores
 * it otherwise.
 */
using AudioTools;
using Tools;
using UniRx;
using UnityEngine;

namespace Minigames
{
    public class TimeLeftWarningMusicSpeedModifier : MonoBehaviour
    {
        const float Pitch = 1.2f;
        [SerializeField] GameTimeLimitData _timeLimit;
        [SerializeField] GameClock _clock;
        [SerializeField] MinigameEvents _events;

        void Start()
        {
            // Both inputs emit on subscribe, so the pitch is set as soon as Start runs.
            // ToReactiveProperty also drops repeated booleans coming from the rounded clock.
            _events.GameStateProperty
                .CombineLatest(_clock.ElapsedTimeSecondsRoundedProperty.Select(IsUnderTimeLimitd).ToReactiveProperty(),
                    (state, underLimit) => (state, underLimit))
                .Subscribe(t => OnDataChanged(t.state, t.underLimit)).AddTo(gameObject);
        }

        bool IsUnderTimeLimitd(long elapsedTimeSec)
        {
            // With a 60 second limit and a 10 second warning, an elapsed time of 50 gives 10 <=
            // 10, so this is true from then on.
            return _timeLimit.TimeLimitSeconds - elapsedTimeSec <= _timeLimit.LimitRemainingTimeWarningSeconds;
        }

        void OnDataChanged(GameState state, bool underLimit)
        {
            // Any state other than Started, for example Paused, restores the pitch even inside the
            // warning window.
            if (state == GameState.Started && underLimit)
            {
                GameMusicPlayer.Instance.SetPitch(Pitch);
            }
            else GameMusicPlayer.Instance.RestorePitch();
        }
    }
}
