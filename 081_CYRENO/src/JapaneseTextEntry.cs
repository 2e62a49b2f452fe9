/*
 * Wraps one Japanese game text. Its raw text is parsed lazily into a JapaneseSentence and rendered
 * using the furigana save data. A nonzero audio index resolves to an addressable clip that plays
 * through a lazily created AddressableAudioService. A static set holds services that have played,
 * and Dispose releases the service and removes it from that set.
 */
using System;
using System.Collections.Generic;
using Japanese;
using Tools;
using Tools.Interfaces;
using UnityEngine;
using IDisposable = System.IDisposable;

public class JapaneseTextEntry : IGameText, IAudioFromResource, IDisposable
{
    public readonly int AudioIndex;
    public readonly string Text;

    private JapaneseSentence _sentenceByBlock;
    private readonly string _key;
    private readonly FuriganaSaveDataHolder _furiganaSaveData;
    
    /// <summary>
    /// Shared by every entry, so services stay referenced after playing until their entry is
    /// disposed.
    /// </summary>
    private static readonly HashSet<AddressableAudioService> _audioCache = new();
    public string Key => _key;

    public JapaneseTextEntry(string key, string text, int index, FuriganaSaveDataHolder furiganaSaveData)
    {
        _key = key;
        AudioIndex = index;
        Text = text;
        _furiganaSaveData = furiganaSaveData;
    }

    /// <summary>
    /// Index 0 means no audio: the file name is null and HasAudio is false, while index 12 gives
    /// the file name "12".
    /// </summary>
    public string AudioFileName => AudioIndex != 0 ? AudioIndex.ToString() : null;
    public string AudioFolder => "Assets/Audio/JapaneseTexts";
    /// <summary>
    /// Joins folder and file name, for example "Assets/Audio/JapaneseTexts/12", then converts that
    /// path into the short addressable key.
    /// </summary>
    public string AudioFileAddress => AddressableUtils.GetShortKeyFromPath($"{AudioFolder}/{AudioFileName}");

    /// <summary>
    /// Created on first access and then reused, so every play of this entry goes through one
    /// service.
    /// </summary>
    private AddressableAudioService AudioService =>
            _audioService ?? (_audioService = new AddressableAudioService(AudioFileAddress));

    private AddressableAudioService _audioService;

    public string GetText()
    {
        return GetJapaneseSentence().ToDisplayString(_furiganaSaveData);
    }

    public JapaneseSentence GetJapaneseSentence()
    {
        // Parsed once on first use and then cached; Text is readonly, so the cached sentence
        // always matches it.
        return _sentenceByBlock ?? (_sentenceByBlock = new JapaneseSentence(Text));
    }

    public bool HasAudio()
    {
        return !string.IsNullOrEmpty(AudioFileName);
    }

    public void PlayAudio(AudioSource audioSource)
    {
        if (!HasAudio())
        {
            return;
        }
        
        AudioService.PlayAudio(audioSource);
        // A HashSet ignores re-adding the same service, so repeated plays keep a single reference.
        _audioCache.Add(AudioService);
    }

    public void Dispose()
    {
        // Checks the backing field rather than the property, so disposing an entry that never
        // played does not create a service only to dispose it.
        if (_audioService == null)
        {
            return;
        }

        AudioService.Dispose();
        _audioCache.Remove(AudioService);
    }

    public bool IsAudioBeingPlayed()
    {
        // Same field check: an entry that never played reports false without creating a service.
        if (_audioService == null)
        {
            return false;
        }
        
        return AudioService.IsPlaying();
    }
} 
