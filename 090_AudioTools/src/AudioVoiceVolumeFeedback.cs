/*
 * Plays _clip once on this object's AudioSource after the voice volume option has stopped changing
 * for half a second. The subscription is replaced on each enable and disposed on disable.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

namespace AudioTools
{
    /// <summary>
    /// Gives a sound when voice volume is changed.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class AudioVoiceVolumeFeedback : MonoBehaviour
    {
        const int ThrottleMs = 500;

        readonly SerialDisposable _disposable = new SerialDisposable();

        [SerializeField]
        AudioClip _clip;
        AudioSource _source;

        void Awake()
        {
            _disposable.AddTo(gameObject);
            _source = GetComponent<AudioSource>();
        }

        void OnEnable()
        {
            // Throttle restarts its 500 ms wait on every change. Example: slider moves at 0, 200
            // and 400 ms give a single clip at about 900 ms.
            _disposable.Disposable = AudioOptions.Instance.VoiceVolume.Property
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
            _source.PlayOneShot(_clip);
        }
    }
}
