/*
 * Combines the game state with a pitch computed from the clock's rounded elapsed seconds. Each
 * time either changes, it applies the pitch to the GameMusicPlayer singleton or restores the
 * pitch.
 */
using AudioTools;
using Minigames;
using Tools;
using UniRx;
using UnityEngine;

namespace NinjaKana
{
    /// <summary>
    /// Raises the music pitch from 1.0 at 60 s to 1.2 at 180 s of play and restores it outside
    /// Started.
    /// </summary>
    public class NinjaKanaMusicSpeedModifier : MonoBehaviour
    {
        private const long MaxPitchSeconds = 180;
        private const long StartPitchChangeSeconds = 60;
        private const float MaxPitchModifier = 0.2f;

        [SerializeField] private GameClock _clock;
        [SerializeField] private NinjaKanaConfig _config;
        [SerializeField] private MinigameEvents _events;

        private void Start()
        {
            _events.GameStateProperty.CombineLatest(
                    _clock.ElapsedTimeSecondsRoundedProperty.Select(GetPitch).ToReactiveProperty(),
                    (state, pitch) => (state, pitch))
                .Subscribe(t => OnDataChanged(t.state, t.pitch)).AddTo(gameObject);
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

        private float GetPitch(long timeSeconds)
        {
            // At 120 s: (120 - 60) / 120 = 0.5, times 0.2 gives 1.1. Before 60 s the value clamps
            // to 0. The float cast avoids integer division.
            var pitchModifier = MaxPitchModifier * Mathf.Clamp01((timeSeconds - StartPitchChangeSeconds) / (float)(MaxPitchSeconds - StartPitchChangeSeconds));

            return 1 + pitchModifier;
        }
    }
}
