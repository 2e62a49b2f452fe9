using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Tools
{
    /// <summary>
    /// Helper for playing a sound from an address. Sound is then cached until this service is disposed.
    /// </summary>
    public class AddressableAudioService : System.IDisposable
    {
        /// <summary>
        /// Holds every service that has a loaded clip, so DisposeAll can release them all at once.
        /// </summary>
        private static readonly HashSet<AddressableAudioService> _globalCache = new HashSet<AddressableAudioService>();
            
        private AsyncOperationHandle<AudioClip> _audioHandle;
        
        // Address that we want to load.
        public readonly string AudioFileAddress;
        
        // Last played AudioSource. Used to check if the sound is played or not.
        private AudioSource _lastSource;

        public AddressableAudioService(string audioFileAddress)
        {
            AudioFileAddress = audioFileAddress;
        }

        /// <summary>
        /// Resetting the handle makes IsValid false, so a second Dispose does nothing.
        /// </summary>
        public void Dispose()
        {
            if (!_audioHandle.IsValid()) return;
            
            _audioHandle.Release();
            _audioHandle = default;
            _globalCache.Remove(this);
        }

        /// <summary>
        /// Check if the audio source is playing this audio.
        /// </summary>
        public bool IsPlaying()
        {
            if (_lastSource == null)
                return false;

            // Comparing clips makes a source that was reused for another sound report false.
            return _audioHandle.IsValid() && _lastSource.isPlaying && _lastSource.clip == _audioHandle.Result;
        }

        
        public void PlayAudio(AudioSource audioSource)
        {
            _lastSource = audioSource;
            
            // Once a clip has loaded, later calls play it straight from the cache without loading
            // again.
            if (_audioHandle.IsValid() && _audioHandle.Result != null)
            {
                audioSource.PlayIfPossible(_audioHandle.Result);
                return;
            }
            Addressables.LoadAssetAsync<AudioClip>(AudioFileAddress).Completed += handle =>
            {
                // A failed load plays nothing and caches nothing, so the next call tries the load
                // again.
                if (handle.Status != AsyncOperationStatus.Succeeded) return;
                    
                _audioHandle = handle;
                _globalCache.Add(this);
                    
                audioSource.PlayIfPossible(handle.Result);
                audioSource.clip = handle.Result;
            };
        }

        /// <summary>
        /// Check if this audio service has a sound chosen. Doesn't check if key is actually in catalog.
        /// </summary>
        public bool HasAudio()
        {
            // A null or empty address means no sound is chosen.
            return !string.IsNullOrEmpty(AudioFileAddress);
        }

        /// <summary>
        /// Force disposal of addressables references. Useful to do on different scenes.
        /// </summary>
        public static void DisposeAll()
        {
            // The list is a copy because Dispose removes entries from _globalCache while this loop
            // runs.
            var tmp = new List<AddressableAudioService>(_globalCache);
            foreach (var service in tmp)
            {
                service.Dispose();
            }
        }
    }
}
