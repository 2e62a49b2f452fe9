/*
 * Polls the attached AudioSource each frame and reports its start and stop transitions to
 * AudioEvents.Instance, passing itself. A flag holds the last reported state so each transition is
 * sent once, and disabling or destroying the component reports a stop that is still pending.
 */
using UnityEngine;

namespace AudioTools
{
    [RequireComponent(typeof (AudioSource))]
    public class VoiceAudioSourceHandler : MonoBehaviour
    {
        private AudioSource _audioSource;
        
        public AudioSource GetAudioSource() => _audioSource;

        private bool _isPlaying;

        private void Awake()
        {
            _audioSource = GetComponent<AudioSource>();
        }
        
        private void OnDestroy()
        {
            StopVoice();
        }

        private void OnDisable()
        {
            StopVoice();
        }

        private void StopVoice()
        {
            // Sends a stop only after a reported start, so OnDisable followed by OnDestroy reports
            // just one stop.
            if(_isPlaying)
                OnVoiceStopped();
        }

        private void Update()
        {
            if ( !enabled )
                return;
            
            if (_audioSource.isPlaying && !_isPlaying)
                OnVoiceStarted();

            if (!_audioSource.isPlaying && _isPlaying)
                OnVoiceStopped();
        }

        private void OnVoiceStarted()
        {
            _isPlaying = true;
            
            AudioEvents.Instance.SetVoiceStarted(this);
        }

        private void OnVoiceStopped()
        {
            _isPlaying = false;
            
            AudioEvents.Instance.SetVoiceStopped(this);
        }
    }
}
