using System;
using Tools;
using Tools.Interfaces;
using UnityEngine;

namespace Localization
{
    /// <summary>
    /// Translated text with an optional voice clip. The text is fixed at construction; audio index
    /// 0 means no clip, and any other index becomes a file name under "Audio/Localized". The audio
    /// service is created on first playback, and Dispose and IsAudioBeingPlayed do nothing until it
    /// exists.
    /// </summary>
    public class LocalizedEntry : IGameText, IAudioFromResource, IDisposable
    {
        private readonly string _content;
        private readonly string _key;
        private readonly int _audioIndex;
        
        private AddressableAudioService _audioService;

        public string Key => _key;
        
        public LocalizedEntry(string key, string content, int audioIndex)
        {
            _key = key;
            _content = content;
            _audioIndex = audioIndex;
        }
        
        public string AudioFolder => "Audio/Localized";
        /// <summary>
        /// Index 12 gives "12", so the address is derived from "Audio/Localized/12"; index 0 gives
        /// null and HasAudio false.
        /// </summary>
        public string AudioFileName => _audioIndex == 0 ? null : $"{_audioIndex}";

        public string AudioFileAddress => AddressableUtils.GetShortKeyFromPath($"{AudioFolder}/{AudioFileName}");

        public string GetText()
        {
            return _content;
        }

        /// <summary>
        /// Created once per entry and reused by later plays.
        /// </summary>
        private AddressableAudioService AudioService => _audioService ??= new AddressableAudioService(AudioFileAddress);

        public bool HasAudio()
        {
            return !string.IsNullOrEmpty(AudioFileName);
        }

        public void PlayAudio(AudioSource audioSource)
        {
            if (!HasAudio()) 
                return;
            
            AudioService.PlayAudio(audioSource);
        }

        public void Dispose()
        {
            if (_audioService == null) 
                return;
            
            AudioService.Dispose();
        }

        public bool IsAudioBeingPlayed()
        {
            // Nothing can be playing before the service has been created.
            if (_audioService == null)
                return false;
            
            return AudioService.IsPlaying();
        }
    }
}
