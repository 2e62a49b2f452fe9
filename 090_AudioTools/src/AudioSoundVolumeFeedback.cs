/*
 * Plays this object's GameSoundPlayer once the sound volume option has stopped changing for half a
 * second, so the new level is heard. The subscription exists only while the component is enabled.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

namespace AudioTools
{
    /// <summary>
    /// Gives a sound when sound volume is changed.
    /// </summary>
    [RequireComponent(typeof(GameSoundPlayer))]
    public class AudioSoundVolumeFeedback : MonoBehaviour
    {
        const int ThrottleMs = 500;

        /// <summary>
        /// Holds the current subscription. It is tied to the GameObject in Awake, so it is also
        /// disposed on destroy.
        /// </summary>
        readonly SerialDisposable _disposable = new SerialDisposable();

        GameSoundPlayer _gameSoundPlayer;

        void Awake()
        {
            _disposable.AddTo(gameObject);
            _gameSoundPlayer = GetComponent<GameSoundPlayer>();
        }

        void OnEnable()
        {
            _disposable.Disposable = AudioOptions.Instance.SoundVolume.Property
                .SkipLatestValueOnSubscribe()
                .Throttle(TimeSpan.FromMilliseconds(ThrottleMs))
                .Subscribe(OnVolumeFinishedToAdjust);
        }

        void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }

        void OnVolumeFinishedToAdjust(float volume)
        {
            _gameSoundPlayer.Trigger(null);
        }
    }
}
