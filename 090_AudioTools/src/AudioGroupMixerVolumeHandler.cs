/*
 * Drives one audio mixer group's volume parameter from a linear 0–1 option value that a subclass
 * supplies. While the global mute option is on, the parameter is held at -80 dB. Start waits two
 * frames, then InitVolume subscribes first to mute and then to later volume changes. Both paths
 * write through SetVolumeMix, and _muted decides which value wins.
 */
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.Audio;

namespace AudioTools
{
    public abstract class AudioGroupMixerVolumeHandler : MonoBehaviour
    {
        /// <summary>
        /// -80 dB is both the mute level and the lower clamp used by ToDB.
        /// </summary>
        const float MuteVolumeDb = -80;

        [SerializeField]
        AudioMixerGroup _group;

        [SerializeField]
        string _volumeParameter;

        bool _muted;

        protected abstract IReadOnlyReactiveProperty<float> VolumeOptionProperty { get; }

        void Start()
        {
            // Runs InitVolume once, two frames after Start.
            Observable.TimerFrame(2)
                .Take(1)
                .Subscribe(_ => InitVolume())
                .AddTo(gameObject);
        }

        void InitVolume()
        {
            AudioOptions.Instance.Mute.Property
                .Subscribe(Mute)
                .AddTo(gameObject);
            // The current volume is skipped because the Mute subscription above already applied
            // it. Later changes are ignored in effect while muted, since they write -80 again.
            VolumeOptionProperty
                .SkipLatestValueOnSubscribe()
                .Subscribe(volume => SetVolumeMix(_muted ? MuteVolumeDb : ToDB(volume)))
                .AddTo(gameObject);
        }

        /// <summary>
        /// Mute or UnMute the mixer group.
        /// </summary>
        void Mute(bool mute)
        {
            _muted = mute;
            if (mute)
            {
                SetVolumeMix(MuteVolumeDb);
            }
            else
            {
                SetVolumeMix(ToDB(VolumeOptionProperty.Value));
            }
        }

        /// <summary>
        /// Sets the audio mixer group volume.
        /// </summary>
        /// <param name="valueDB">Value db (see https://forum.unity.com/threads/how-to-convert-audiomixer-group-volume-from-decibel-to-linear.416837/#post-2683569).</param>
        void SetVolumeMix(float valueDB)
        {
            Debug.Log($"[{gameObject.name} SetVolumeMix {valueDB}]");
            _group.audioMixer.SetFloat(_volumeParameter, valueDB);
        }

        /// <summary>
        /// Converts from linear standard volume (0-1) to amplitude decibel [-80 db; 0 db].
        /// </summary>
        /// <param name="attenuation">Attenuation.</param>
        float ToDB(float attenuation)
        {
            // Example: 0.5 gives 20·log10(0.5) ≈ -6.02 dB, 1 gives 0 dB, and 0 gives negative
            // infinity, which the clamp turns into -80.
            return Mathf.Clamp(20.0f * Mathf.Log10(attenuation), MuteVolumeDb, 0.0f);
        }
    }
}
