/*
 * Component that, when destroyed, releases the audio cached by both AddressableAudioService and
 * GameSound.
 */
using UnityEngine;

namespace Tools
{
    // ReSharper disable once InconsistentNaming
    internal sealed class AudioCacheClearOnDestroy : MonoBehaviour
    {
        private void OnDestroy()
        {
            AddressableAudioService.DisposeAll();
            GameSound.ReleaseAllLoadedSounds();
        }
    }
}
