/*
 * Scriptable asset that wraps an addressable audio reference with a volume, loads its clip on
 * demand, plays it through a given AudioSource and releases it. LoadAsync keeps a single handle
 * per asset. A finished load answers at once, a running load queues the callback, and a new load
 * starts only when no valid handle is held. Successful loads register the asset in a static set,
 * so ReleaseAllLoadedSounds can release every loaded sound together. Release skips assets flagged
 * to stay loaded.
 */
using System;
using System.Collections.Generic;
using Tools.Interfaces;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Tools
{
    [CreateAssetMenu(menuName = "Scriptables/Sounds/Game Sound")]
    public class GameSound : StaticDataHolder<AssetReferenceAudio>, IPlayableAudio
    {
        /// <summary>
        /// Shared by all GameSound assets. Entries are added only on a successful load and removed
        /// by Release.
        /// </summary>
        private static readonly HashSet<GameSound> _activeLoadedSounds = new();

#pragma warning disable IDE0044
        [SerializeField, Range(0, 1)]
        private float _volume = 1f;
#pragma warning restore IDE0044
        [SerializeField]
        private bool _doNotRelease;

        // Mutable : during scene, will be set to null if GameSound has been released by other means.
        private AsyncOperationHandle<AudioClip> _loadHandle;

        public float Volume => _volume;
        public AudioClip LoadedClip => _loadHandle.IsValid() ? _loadHandle.Result : null;
        /// <summary>
        /// This is what lets LoadAsync tell a finished load apart from a valid handle that is still
        /// running.
        /// </summary>
        public bool IsLoaded => LoadedClip != null;

        // Load the audio clip asynchronously.
        public AsyncOperationHandle<AudioClip> LoadAsync(Action<AudioClip> onCompleted = null)
        {
            if (IsLoaded)
            {
                onCompleted?.Invoke(LoadedClip);
                return _loadHandle;
            }

            // Already loading
            if (_loadHandle.IsValid())
            {
                // Only the callback is attached here, and the caller gets back the same shared
                // handle.
                if (onCompleted != null)
                    _loadHandle.Completed += handle => onCompleted(handle.Result);
                return _loadHandle;
            }

            // With no reference or an empty GUID, the callback gets null and a default, invalid
            // handle is returned, so nothing is stored.
            if (Value == null || string.IsNullOrEmpty(Value.AssetGUID))
            {
                onCompleted?.Invoke(null);
                return default;
            }

            _loadHandle = Value.LoadAssetAsync<AudioClip>();
            _loadHandle.Completed += (handle) =>
            {
                if (handle.Status == AsyncOperationStatus.Succeeded)
                {
                    // Only successful loads join the static set that ReleaseAllLoadedSounds walks.
                    _activeLoadedSounds.Add(this);
                    onCompleted?.Invoke(handle.Result);
                }
                else
                {
                    Debug.LogError($"Failed to load AudioClip for GameSound {this.name}: {handle.OperationException}");
                    onCompleted?.Invoke(null);
                }
            };
            return _loadHandle;
        }

        // Release the loaded clip.
        public void Release()
        {
            if (_doNotRelease)
                return;

            _activeLoadedSounds.Remove(this);

            if (_loadHandle.IsValid())
                _loadHandle.Release();

            // Resetting to default makes IsValid false, so the next LoadAsync starts a fresh load.
            _loadHandle = default;
        }

        public static void ReleaseAllLoadedSounds()
        {
            // Iterates over a copy because each Release removes its sound from the set being
            // enumerated.
            foreach (var sound in new List<GameSound>(_activeLoadedSounds))
            {
                sound.Release();
            }
        }

        // Check if the GameSound has a valid audio reference.
        public bool HasAudio()
        {
            return Value != null;
        }

        // Play the sound through the selected audio source
        public void PlayAudio(AudioSource audioSource, bool stopCurrent)
        {
            // HasAudio only checks that the reference is set. A reference with an empty GUID
            // passes here, and LoadAsync then hands null to the callback.
            if (audioSource == null || !HasAudio()) return;
            
            if (IsLoaded)
            {
                if (audioSource == null) return;

                audioSource.PlayIfPossible(LoadedClip, _volume, stopCurrent);
            }
            else
            {
                // The callback checks the source again because it may have been destroyed before
                // the load finished. Unity's null comparison also treats destroyed objects as
                // null.
                LoadAsync((clip) => 
                {
                    if (audioSource == null) return;

                    audioSource?.PlayIfPossible(clip, _volume, stopCurrent);
                });
            }
        }
        /// <summary>
        /// Overload that passes true for stopCurrent.
        /// </summary>
        public void PlayAudio(AudioSource audioSource)
        {
            PlayAudio(audioSource, true);
        }
    }
}
