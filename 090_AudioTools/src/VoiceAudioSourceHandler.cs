/*
 * Polls its AudioSource every frame and reports play and stop transitions to AudioEvents.
 * _isPlaying remembers the last reported state, so each transition is reported once. Disabling or
 * destroying the component while a voice plays also reports a stop, so the shared running set does
 * not keep this handler.
 */
using UnityEngine;

namespace AudioTools
{
    [RequireComponent(typeof(AudioSource))]
    public class VoiceAudioSourceHandler : MonoBehaviour
    {
        AudioSource _audioSource;

        bool _isPlaying;

        public AudioSource GetAudioSource()
        {
            return _audioSource;
        }

        void Awake()
        {
            _audioSource = GetComponent<AudioSource>();
        }

        void OnDestroy()
        {
            // Since OnDisable has already reported the stop and cleared _isPlaying, this call then
            // reports nothing twice.
            StopVoice();
        }

        void OnDisable()
        {
            StopVoice();
        }

        void StopVoice()
        {
            if (_isPlaying)
            {
                OnVoiceStopped();
            }
        }

        void Update()
        {
            if (!enabled)
            {
                return;
            }
            // A clip that ends on its own is caught by the second check on the first frame
            // isPlaying turns false.
            if (_audioSource.isPlaying && !_isPlaying)
            {
                OnVoiceStarted();
            }
            if (!_audioSource.isPlaying && _isPlaying)
            {
                OnVoiceStopped();
            }
        }

        /*
         * Event Handling
         */

        void OnVoiceStarted()
        {
            _isPlaying = true;
            AudioEvents.Instance.SetVoiceStarted(this);
        }

        void OnVoiceStopped()
        {
            _isPlaying = false;
            AudioEvents.Instance.SetVoiceStopped(this);
        }
    }
}
