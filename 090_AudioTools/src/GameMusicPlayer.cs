using System.Collections.Generic;
using DG.Tweening;
using Tools;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace AudioTools
{
    /// <summary>
    /// Singleton music player with a stack of tracks. The top entry is the current music, and
    /// stopping it resumes the one below.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    [AssetPath("Singletons/GameMusicPlayer")]
    public class GameMusicPlayer : SingletonFromAsset<GameMusicPlayer>
    {
        [SerializeField]
        float _defaultVolume = 0.7f;

        [SerializeField]
        float _backgroundModeVolume = 0.1f;

        [SerializeField]
        float _changeVolumeProgressiveDurationSec = 0.25f;

        [SerializeField]
        float _changeVolumeProgressiveDurationLonguerSec = 0.5f;

        /// <summary>
        /// The last element is the current music. An entry's asset is released when it leaves the
        /// stack.
        /// </summary>
        readonly List<AssetReferenceAudio> _musicStack = new List<AssetReferenceAudio>();

        /// <summary>
        /// Pending async loads by AssetGUID, so duplicate PlayMusic calls don't
        /// start a second load for a clip that's already on the way.
        /// </summary>
        readonly Dictionary<string, AsyncOperationHandle<AudioClip>> _pendingMusicLoads
            = new Dictionary<string, AsyncOperationHandle<AudioClip>>();

        AudioSource _audioSource;
        /// <summary>
        /// Fetched lazily so calls that arrive before Awake still find the source.
        /// </summary>
        AudioSource AudioSource => _audioSource ?? (_audioSource = GetComponent<AudioSource>());

        void Awake()
        {
            AudioSource.volume = _defaultVolume;
        }

        /// <summary>
        /// Plays the music, starting the load asynchronously if the asset isn't already loaded.
        /// </summary>
        /// <param name="musicRef">music AssetReference.</param>
        /// <param name="forceAddToStack">If true, force music be added to the music stack.</param>
        public void PlayMusic(AssetReferenceAudio musicRef, bool forceAddToStack = false)
        {
            if (musicRef == null)
            {
                return;
            }

            PlayMusic(musicRef, forceAddToStack ? AddStackMethod.ForceAdd : AddStackMethod.OnlyIfDifferent);
        }

        void PlayMusic(AssetReferenceAudio musicRef, AddStackMethod addStackMethod)
        {
            if (musicRef == null)
            {
                return;
            }

            // Hot path: clip already resident in the AssetReference's in-memory Asset.
            if (musicRef.Asset != null)
            {
                CompleteAndRunAudio(musicRef, addStackMethod, musicRef.Asset as AudioClip);
                return;
            }

            // Already loading (e.g. user pressed play twice while a download finished).
            if (_pendingMusicLoads.ContainsKey(musicRef.AssetGUID))
            {
                // A second request during a load is dropped along with its stack method; only the
                // first call's settings apply when the load completes.
                return;
            }

            // Cold path: kick off an async load, play when it finishes.
            AsyncOperationHandle<AudioClip> handle = musicRef.LoadAssetAsync<AudioClip>();
            _pendingMusicLoads[musicRef.AssetGUID] = handle;
            // The stack is changed only when loading finishes, using the captured reference and
            // stack method, not at request time.
            handle.Completed += loadedHandle => OnMusicLoaded(musicRef, addStackMethod, loadedHandle);
            handle.Destroyed += destroyedHandle => { };
        }

        void OnMusicLoaded(AssetReferenceAudio musicRef, AddStackMethod addStackMethod, AsyncOperationHandle<AudioClip> handle)
        {
            // Removed first so a failed load can be requested again.
            _pendingMusicLoads.Remove(musicRef.AssetGUID);

            if (handle.Status == AsyncOperationStatus.Succeeded)
            {
                CompleteAndRunAudio(musicRef, addStackMethod, handle.Result);
            }
            else
            {
                // Failed (or invalidated) — drop the handle so the AssetReference can be reloaded later.
                Addressables.Release(handle);
            }
        }

        void CompleteAndRunAudio(AssetReferenceAudio musicRef, AddStackMethod addStackMethod, AudioClip audioClip)
        {
            // OnlyIfDifferent compares with the current top, so requesting the same track twice
            // pushes it once. DontAdd is for resuming a track already on the stack.
            if (ShouldBeAddedToStack(musicRef, addStackMethod))
            {
                AddToStack(musicRef);
            }

            PlayAudioClip(audioClip);
        }

        void PlayAudioClip(AudioClip music)
        {
            if (AudioSource == null)
            {
                return;
            }

            // A track that is already playing is left alone, so requesting it again does not
            // restart it from the beginning.
            if ((AudioSource.clip == music) && AudioSource.isPlaying)
            {
                return;
            }

            AudioSource.clip = music;
            AudioSource.Play();
        }

        bool ShouldBeAddedToStack(AssetReferenceAudio musicRef, AddStackMethod addStackMethod)
        {
            return (addStackMethod == AddStackMethod.ForceAdd) ||
                   ((addStackMethod == AddStackMethod.OnlyIfDifferent) &&
                    !AddressablesExtensions.AreEqualsRef(musicRef, _musicStack.GetLastElement()));
        }

        void AddToStack(AssetReferenceAudio music)
        {
            _musicStack.Add(music);
        }

        void RemoveFromStack(AssetReferenceAudio music)
        {
            int index = _musicStack.LastIndexOf(music);
            if (index >= 0)
            {
                _musicStack.RemoveAt(index);
            }

            music.ReleaseAsset();
        }

        public AssetReferenceAudio GetCurrentMusic()
        {
            if (_musicStack.Count == 0)
            {
                return null;
            }

            // Null when the stack is empty.
            return _musicStack[_musicStack.Count - 1];
        }

        public void ClearStack()
        {
            foreach (AssetReferenceAudio musicRef in _musicStack)
            {
                // The source is stopped only if it holds one of the stacked clips; any other clip
                // keeps playing.
                if ((AudioSource.clip as AudioClip) == musicRef.Asset)
                {
                    AudioSource.Stop();
                }

                musicRef.ReleaseAsset();
            }

            _musicStack.Clear();
        }

        /// <summary>
        /// Determines whether music is running, meaning if is top of the stack.
        /// </summary>
        /// <returns><c>true</c> if is music running the specified audioRef; otherwise, <c>false</c>.</returns>
        /// <param name="audioRef">Music.</param>
        public bool IsMusicRunning(AssetReferenceAudio audioRef)
        {
            return AddressablesExtensions.AreEqualsRef(GetCurrentMusic(), audioRef);
        }

        public void StopCurrentMusic()
        {
            // An empty stack does nothing, since Stop checks the count.
            Stop(_musicStack.GetLastElement());
        }

        public void Stop(AssetReferenceAudio audioRef)
        {
            if (audioRef == null)
            {
                return;
            }

            if (_musicStack.Count == 0)
            {
                return;
            }

            AssetReferenceAudio currentMusic = _musicStack.GetLastElement();

            // Only the top track can be stopped; a matching reference lower in the stack is left
            // in place.
            if (AddressablesExtensions.AreEqualsRef(currentMusic, audioRef))
            {
                AudioClip clipAudioRef = currentMusic.Asset as AudioClip;

                // Stops only if the source still holds this clip, which is not the case after
                // MuteCurrentMusic cleared it.
                if (AudioSource.clip == clipAudioRef)
                {
                    AudioSource.Stop();
                }

                // The entry is released before the track below is played. That track may need to
                // load again before it starts.
                RemoveFromStack(currentMusic);
                PlayPreviousMusic();
            }
        }

        void PlayPreviousMusic()
        {
            PlayMusic(_musicStack.GetLastElement(), AddStackMethod.DontAdd);
        }

        /// <summary>
        /// Restoring uses the longer duration (0.5 s by default); background mode uses the shorter
        /// one (0.25 s).
        /// </summary>
        public void RestoreDefaultVolume()
        {
            Fade(_defaultVolume, _changeVolumeProgressiveDurationLonguerSec);
        }

        public void StartBackgroundMode()
        {
            Fade(_backgroundModeVolume, _changeVolumeProgressiveDurationSec);
        }

        public void RestorePitch()
        {
            AudioSource.pitch = 1;
        }

        public void MuteCurrentMusic()
        {
            // Clearing the clip silences the music without touching the stack, and UnMute treats a
            // null clip as the cue to resume the top track.
            AudioSource.clip = null;
        }

        /// <summary>
        /// Mutes the music source; the clip and the stack are kept, so UnMute makes it heard again.
        /// </summary>
        public void Mute()
        {
            AudioSource.mute = true;
        }

        /// <summary>
        /// Toggle mute state of game music Player.
        /// </summary>
        /// <param name="isMute"></param>
        public void ToggleMute(bool isMute)
        {
            _audioSource.mute = isMute;
        }

        /// <summary>
        /// Unmutes current music.
        /// </summary>
        public void UnMute()
        {
            if (AudioSource.clip == null)
            {
                // A null clip means MuteCurrentMusic ran, so the top of the stack is replayed
                // without being pushed again.
                PlayPreviousMusic();
            }

            _audioSource.mute = false;
        }

        public void SetPitch(float pitch)
        {
            AudioSource.pitch = pitch;
        }

        public void Fade(float endValue, float duration)
        {
            // Kills any running tween on the source first, so a new fade is not overridden by an
            // older one, e.g. background mode during a restore.
            AudioSource.DOKill();
            AudioSource.DOFade(endValue, duration);
        }

        /// <summary>
        /// no duration specified. Apply default duration.
        /// </summary>
        /// <param name="endValue">End value.</param>
        public void Fade(float endValue)
        {
            Fade(endValue, _changeVolumeProgressiveDurationSec);
        }

        void OnDestroy()
        {
            // Release the load handles that are still pending.
            foreach (AsyncOperationHandle<AudioClip> handle in _pendingMusicLoads.Values)
            {
                // These loads never reached their Completed callback, so nothing else releases
                // them.
                Addressables.Release(handle);
            }

            _pendingMusicLoads.Clear();
        }

        /// <summary>
        /// How a played track affects the stack: always push, push only when it differs from the
        /// top, or never push.
        /// </summary>
        enum AddStackMethod
        {
            ForceAdd,
            OnlyIfDifferent,
            DontAdd,
        }
    }
}
