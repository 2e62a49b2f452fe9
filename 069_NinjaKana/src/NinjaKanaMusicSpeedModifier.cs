/*
 * Speeds up the game music as the rounded elapsed game time grows, but only while the game state
 * is Started; any other state restores the normal pitch. Start combines the latest state with a
 * pitch derived from the clock, so a change in either one reapplies the music pitch.
 */
using Tools;
using UniRx;
using UnityEngine;
using AudioTools;
using Minigames;

namespace NinjaKana
{
    public class NinjaKanaMusicSpeedModifier : MonoBehaviour
    {
        private const long MaxPitchSeconds = 180;
        private const long StartPitchChangeSeconds = 60;
        private const float MaxPitchModifier = 0.2f; //At full pitch, music will be 20% faster

        [SerializeField]
        private GameClock _clock;

        [SerializeField]
        private NinjaKanaConfig _config;

        [SerializeField]
        private MinigameEvents _events;

        private void Start()
        {
            // CombineLatest waits until both sources have a value, and the ReactiveProperty skips
            // repeated pitch values.
            _events.GameStateProperty
                .CombineLatest(_clock.ElapsedTimeSecondsRoundedProperty.Select(t => GetPitch(t)).ToReactiveProperty(), (state, pitch) => (state, pitch))
                .Subscribe(t => OnDataChanged(t.state, t.pitch))
                .AddTo(gameObject);
        }

        private void OnDataChanged(GameState state, float pitch)
        {
            if (state == GameState.Started)
            {
                GameMusicPlayer.Instance.SetPitch(pitch);
            }
            else
            {
                GameMusicPlayer.Instance.RestorePitch();
            }
        }

        /// <summary>
        /// Linear ramp clamped at both ends: 60 s or less gives 1.0, 120 s gives 1 + 0.2 * 60 / 120
        /// = 1.1, and 180 s or more gives 1.2.
        /// </summary>
        private float GetPitch(long timeSeconds)
        {
            //Slowly increase the pitch from StartPitchChangeSeconds to MaxPitchSeconds
            var pitchModifier = MaxPitchModifier * Mathf.Clamp01((timeSeconds - StartPitchChangeSeconds) / (float)(MaxPitchSeconds - StartPitchChangeSeconds));
            return 1f + pitchModifier;
        }
    }
}
