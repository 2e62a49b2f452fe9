/*
 * Plays addressable audio clips by address, storing each successfully loaded handle in a
 * dictionary so later calls with the same address play the cached clip at once at full volume.
 * ClearCache releases every stored handle and empties the dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Tools
{
    public class SoundCacheHandler
    {
        readonly Dictionary<string, AsyncOperationHandle<AudioClip>> _cachedSound = new();
        public void PlaySound(string address, AudioSource audioSource)
        {
            var loadedClip = GetAudioClip(address);
            if (loadedClip != null)
            {
                audioSource.PlayIfPossible(loadedClip, 1f, true);
                return;
            }

            // A failed load is not stored and plays nothing, so the next call for that address
            // tries again.
            Addressables.LoadAssetAsync<AudioClip>(address).Completed += handle =>
            {
                if (handle.Status == AsyncOperationStatus.Succeeded)
                {
                    _cachedSound[address] = handle;
                    audioSource.PlayIfPossible(handle.Result, 1f, true);
                }
            };
        }

        AudioClip GetAudioClip(string address)
        {
            // An entry whose handle is no longer valid counts as missing, which makes PlaySound
            // start a new load.
            if (_cachedSound.ContainsKey(address) && _cachedSound[address].IsValid())
            {
                return _cachedSound[address].Result;
            }
            return null;
        }

        public bool ClearCache()
        {
            // Returns false when there is nothing to release and true after releasing.
            if (_cachedSound.Count == 0)
                return false;

            foreach (var entry in _cachedSound)
            {
                entry.Value.Release();
            }
            _cachedSound.Clear();
            return true;
        }
    }
}
