/*
 * Reports whether the AudioSource on the same GameObject is playing.
 */
using Tools.Interfaces;
using UnityEngine;

namespace Tools
{
    [RequireComponent(typeof(AudioSource))]
    internal sealed class BasicAudioPlayer : MonoBehaviour, IAudioPlayer
    {
        private AudioSource _audioSource;
        public bool IsPlayingAudio => AudioSource.isPlaying;
        /// <summary>
        /// RequireComponent keeps an AudioSource on the object, so the first access finds it and
        /// caches it.
        /// </summary>
        private AudioSource AudioSource => _audioSource ?? (_audioSource = GetComponent<AudioSource>());
    }
}
